/*
 * Background pool manager, published through a static Instance in Awake; Init builds its pools.
 */
using UnityEngine;
public class PoolManagerBackground : PoolManager
{
	public static PoolManagerBackground Instance;

	void Awake ()
    {
        Instance = this;
    }

    public void Init()
    {
        InitPools();
    }
}
