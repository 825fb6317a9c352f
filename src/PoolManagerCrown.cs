/*
 * Crown pool manager, published as a static Instance in Awake; Init builds its pools via
 * InitPools.
 */
using UnityEngine;
public class PoolManagerCrown : PoolManager
{
    public static PoolManagerCrown Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        InitPools();
    }
}
