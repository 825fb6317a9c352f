/*
 * Keeps pools of prefab instances and hands out reusable objects. An object counts as free while
 * its GameObject is inactive. The Get methods pick a pool by component type, at random or by Hash,
 * and GetActiveObject then activates a random free object or grows the pool by one. InitPools
 * sizes each pool from LevelGenerator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MimelixMonoBehaviour
{
    public Pool[] Pools;

    public T GetObject<T>() where T : MimelixMonoBehaviour
    {
        for (var i = 0; i < Pools.Length; i++)
        {
            if (Pools[i].Prefabs.Length == 0)
            {
                continue;
            }

            // Only the first prefab's component decides the match, and its type must equal T
            // exactly, so a subclass of T does not match; no match returns null.
            var mComponent =Pools[i].Prefabs[0].GetComponent<MimelixMonoBehaviour>();
            if (mComponent.GetType() == typeof(T))
            {
				return (T)GetActiveObject(Pools[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// Если пул архивов вот такой
    /// Архивы
    /// 
    /// Bird
    /// Cloud
    /// Bat
    /// Rain
    /// 
    /// То метод может выдать вот такой результат
    /// return Bird
    /// return Bat
    /// return Cloud
    /// return Bird
    /// return Bird
    /// return Rain
    /// return Cloud
    /// return Cloud
    /// return Bat
    /// return Rain
    /// randomly
    /// </summary>
    public MimelixMonoBehaviour GetObjectByRandom()
    {
        // Each pool is equally likely, whatever its size.
        int r = UnityEngine.Random.Range(0, Pools.Length);
        return GetActiveObject(Pools[r]);
    }

    /// <returns>The object by hash.</returns>
    /// <param name="hash">Имя.</param>
    public MimelixMonoBehaviour GetObjectByHash(string hash)
    {
        for (int j = 0; j < Pools.Length; j++)
        {
            // The first pool with a matching Hash wins.
            if (Pools[j].Hash == hash)
            {
                return GetActiveObject(Pools[j]);
            }
        }

        return null;
    }

    protected void InitPools()
    {
		// Every object is deactivated first, so all become free; then targets are set, and only
		// pools below their target are topped up.
		DisableAllObjects();
		SetObjectsCount();
        for (int j = 0; j < Pools.Length; j++)
        {
			string name = Pools[j].Hash;
			int count = LevelGenerator.Instance.GetPrefabsPoolCount(name);

			if (Pools[j].Objects.Count >= count)
			{
				continue;
			}
			InitPool(Pools[j]);
        }
    }

    public void DisablleAll()
    {
        DisableAllObjects();
    }

    void DisableAllObjects()
    {
        for (int k = 0; k < Pools.Length; k++)
        {
            for (int l = 0; l < Pools[k].Objects.Count; l++)
            {
                if (Pools[k].Objects[l].gameObject.activeSelf)
				{
					Pools[k].Objects[l].gameObject.SetActive(false);
				}
            }
        }
    }

    void SetObjectsCount()
    {
        for (int k = 0; k < Pools.Length; k++)
        {
            string name = Pools[k].Hash;
            int count = LevelGenerator.Instance.GetPrefabsPoolCount(name);
            Pools[k].Count = count;
        }
    }

	protected void InitPool(Pool pool)
	{
        int count = pool.Objects.Count;
		// Adds only the shortfall: 2 objects and a Count of 5 create 3 more.
		for (int j = count; j < pool.Count; j++)
		{
			AddObjectToPool(pool);
		}

	}

	protected MimelixMonoBehaviour GetActiveObject(Pool pool)
	{
        MimelixMonoBehaviour pObject;
		var inactiveObjects = new List<MimelixMonoBehaviour>();
		for (var i = 0; i < pool.Objects.Count; i++)
		{
			if (pool.Objects[i].gameObject.activeSelf == false)
			{
				inactiveObjects.Add(pool.Objects[i]);
			}
		}
		if (inactiveObjects.Count > 0)
		{
			// Picks uniformly among the inactive objects rather than taking the first one found.
			pObject = inactiveObjects[UnityEngine.Random.Range(0, inactiveObjects.Count)];
			pObject.gameObject.SetActive(true);

			return pObject;
		}
		// With no free object the pool grows by one, so it has no upper size.
		pObject = AddObjectToPool(pool);
		pObject.gameObject.SetActive(true);

		return pObject;
	}

	protected virtual MimelixMonoBehaviour AddObjectToPool(Pool pool)
	{
        if (pool.Prefabs.Length == 0)
        {
            return null;
        }

        // Each new object comes from a random prefab of the pool.
        int r = UnityEngine.Random.Range(0, pool.Prefabs.Length);
        GameObject clone = UnityEngine.Object.Instantiate(pool.Prefabs[r]);
        MimelixMonoBehaviour pObject = clone.GetComponent<MimelixMonoBehaviour>();
        pool.Objects.Add(pObject);

        // New objects start inactive, so they count as free until handed out, and they are
        // parented under this manager's transform.
        pObject.gameObject.SetActive(false);
        pObject.transform.parent = this.SelfTransform;

        // Objects implementing IInit get Init once, at creation.
        if (pObject is IInit)
        {
            var call = (IInit)pObject;
            call.Init();
        }

        return pObject;
    }

}
