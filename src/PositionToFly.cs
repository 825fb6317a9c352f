/*
 * Publishes itself as the static Instance in Awake; Start is empty.
 */
using UnityEngine;

public class PositionToFly : MimelixMonoBehaviour {

    public static PositionToFly Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }
}
