/*
 * Deactivates its own GameObject one second after each enable, using Invoke.
 */
using UnityEngine;

public class Part : MimelixMonoBehaviour {

    void Start()
    {

    }

    void Update()
    {

    }

    void OnEnable()
    {
        Invoke("Disable", 1);
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }
}
