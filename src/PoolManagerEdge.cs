/*
 * Edge pool manager, reachable through a static Instance set in Awake; Init fills its pools.
 */
using UnityEngine;
public class PoolManagerEdge : PoolManager
{
    public static PoolManagerEdge Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        InitPools();
    }
}
