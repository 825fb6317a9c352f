using System;
using Belravel;

using UnityEngine;

using UnityEngine.UI;
using Random = UnityEngine.Random;

public class InternetConnectionTest : MimelixMonoBehaviour
{

    private TestItem[] test = {new TestItem(), new TestItem(), new TestItem()};

    private string s1 = "ok";

    private string s2 = "ok";

    private void OnGUI()
    {
        // OnGUI runs several times per frame, but the button returns true only on the click.
        if (GUI.Button(new Rect(0, 0, 200, 60), s1))
        {
            Lib.CheckInternetConnection(this,SomeCheckInternetConnection);
        }
    }

    private void SomAction(int a)
    {
        // a must be 0 to 2, else IndexOutOfRangeException.
        test[a].OK();
    }


    private void SomeCheckInternetConnection(bool isOK)
    {
        if (isOK)
        {
            Debug.LogError("is OK");
        }
    }
}
