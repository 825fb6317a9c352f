/*
 * Combo pool manager, reachable through a static Instance set in Awake; Init fills its pools.
 */
using UnityEngine;
public class PoolManagerCombo : PoolManager
{
	public static PoolManagerCombo Instance;


	void Awake ()
    {
		Instance = this;
    }

	public void Init()
	{
		InitPools();
	}
}
