/*
 * Serializable snapshot of a puck's score, position, velocity and phantom flag, stored in arrays
 * through DataSaver. The copy constructor copies each value field by field.
 */
using System;
using UnityEngine;

[Serializable]
public class PuckInformation
{
    public int Score;
    public Vector2 Position;
    public Vector2 Velocity;
    public bool IsPhantomState;

    public PuckInformation() { }

    public PuckInformation(int score, Vector2 position, Vector2 velocity, bool phantomState)
    {
        Score = score;
        Position = position;
        Velocity = velocity;
        IsPhantomState = phantomState;
    }

    public PuckInformation(PuckGeneric pux)
    {
        Score = pux.Score;
        // Assigning the transform's Vector3 position to a Vector2 keeps x and y and drops z.
        Position = pux.SelfTransform.position;
        Velocity = pux.CurrentVelocity;
        IsPhantomState = pux.IsPhantomState;
    }

    public PuckInformation(PuckInformation pux)
    {
        Score = pux.Score;
        Position = pux.Position;
        Velocity = pux.Velocity;
        IsPhantomState = pux.IsPhantomState;
    }
}
