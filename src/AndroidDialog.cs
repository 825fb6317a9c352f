/*
 * Quits the application whenever Escape, which Unity also reports for Android's back button, is
 * pressed.
 */
using UnityEngine;

public class AndroidDialog : MimelixMonoBehaviour {

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
