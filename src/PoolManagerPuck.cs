/*
 * Puck pool manager, reachable through a static Instance set in Awake; Init fills its pools.
 */
using UnityEngine;

public class PoolManagerPuck : PoolManager
{
    public static PoolManagerPuck Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        InitPools();
    }

}
