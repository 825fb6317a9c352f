/*
 * Keeps the shuffle panel a single instance that survives scene loads: Instance finds one in the
 * scene on first use, and Awake keeps the first registered instance and destroys the GameObject of
 * any later one.
 */
using UnityEngine;

public class ShuffleInternetConnectionController : InternetConnectionController
{
#region Singleton

    private static ShuffleInternetConnectionController instance;
    
    public static ShuffleInternetConnectionController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ShuffleInternetConnectionController>();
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
