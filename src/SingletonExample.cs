/*
 * Instance finds an existing component or creates one on a new GameObject. Awake keeps the first
 * instance across scene loads and destroys the GameObject of any later copy.
 */
using UnityEngine;

public class SingletonExample : MimelixMonoBehaviour  {

    static SingletonExample instance;
    public static SingletonExample Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SingletonExample>();
                if (instance == null)
                {
                    instance = new GameObject().AddComponent<SingletonExample>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
            GameObject.DontDestroyOnLoad(this);
        }
        else if (this != instance)
        {
            Destroy(gameObject);
        }
    }
}
