/*
 * Part pool manager, published as a static Instance in Awake; Init builds its pools via InitPools.
 */
using UnityEngine;
public class PoolManagerPart : PoolManager
{
    public static PoolManagerPart Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        InitPools();
    }
}
