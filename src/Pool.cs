using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of a PoolManager: the prefabs its objects are cloned from, the target size and the
/// objects made so far.
/// </summary>
[Serializable]
public class Pool
{
    public string Hash;
    public GameObject[] Prefabs;
    public int Count;
    public List<MimelixMonoBehaviour> Objects = new List<MimelixMonoBehaviour>();
}
