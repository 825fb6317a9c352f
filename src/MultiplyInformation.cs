/*
 * Serializable record of one multiply object's Hash and 2D Position. Save2Controller builds it
 * from a live MultiplyGeneric and uses it to regenerate that object.
 */
using System;
using UnityEngine;

[Serializable]
public class MultiplyInformation
{
    public string Hash;
    public Vector2 Position;
    public MultiplyInformation() { }

    public MultiplyInformation(string hash, Vector2 position)
    {
        Hash = hash;
        Position = position;
    }
    public MultiplyInformation(MultiplyGeneric multiply)
    {
        Hash = multiply.Hash;
        Position = multiply.Position;
    }
}
