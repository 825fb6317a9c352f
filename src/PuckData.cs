/*
 * Serializable hash-and-probability entry; Range limits the Inspector value to -0.1..100.
 */
using System;
using UnityEngine;

[Serializable]
public class PuckData
{
    public string Hash;
    [Range(-0.1f, 100f)]
    public float Probability;

}
