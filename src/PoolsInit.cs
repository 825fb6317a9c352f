/*
 * Initializes six pool managers in a fixed order through their static Instances, so each of them
 * must have run Awake before Init is called.
 */
using UnityEngine;

public class PoolsInit : MimelixMonoBehaviour
{
    public static PoolsInit Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        PoolManagerEdge.Instance.Init();
        PoolManagerBackground.Instance.Init();
        PoolManagerPuck.Instance.Init();
        PoolManagerPart.Instance.Init();
        PoolManagerCombo.Instance.Init();
        PoolManagerCrown.Instance.Init();
    }
}
