/*
 * Draws one immediate-mode GUI button; each click passes this component and a callback to
 * Lib.CheckInternetConnection, and the callback logs only when it receives true.
 */
using System;
using Belravel;

using UnityEngine;

using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Test : MimelixMonoBehaviour
{

    private TestItem[] items = {new TestItem(), new TestItem(), new TestItem()};

    private string buttonLabel = "ok";

    private string s2 = "ok";

    private void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 200, 60), buttonLabel))
        {
            // GUI.Button returns true only on the click event, so each click starts one check.
            Lib.CheckInternetConnection(this,SomeCheckInternetConnection);
        }
    }

    private void ConfirmItem(int index)
    {
        // index must be 0 to 2, else IndexOutOfRangeException.
        items[index].OK();
    }


    private void SomeCheckInternetConnection(bool isOK)
    {
        // A false result logs nothing.
        if (isOK)
        {
            Debug.LogError("is OK");
        }
    }
}
