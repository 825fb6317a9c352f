/*
 * Trail pool manager, published as a static Instance in Awake; Init builds its pools via
 * InitPools.
 */
using UnityEngine;

public class PoolManagerTrail : PoolManager
{
    public static PoolManagerTrail Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        InitPools();
    }
}
