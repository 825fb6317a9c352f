/*
 * Keeps the undo panel a single instance that survives scene loads: Instance finds one in the
 * scene on first use, and Awake keeps the first registered instance and destroys any later
 * duplicate's GameObject.
 */
using UnityEngine;

public class UndoInternetConnectionController : InternetConnectionController
{
#region Singleton

    private static UndoInternetConnectionController instance;
    
    public static UndoInternetConnectionController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UndoInternetConnectionController>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != instance)
        {
            Destroy(gameObject);
        }
    }
    
#endregion
}
