/*
 * Plain serializable pair of floats that Unity can store inside other objects.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CameraThickness {

    /// <summary>
    /// Public fields without properties, so Unity serializes both values.
    /// </summary>
    public float CameraAspect;
    public float XPlus;

}
