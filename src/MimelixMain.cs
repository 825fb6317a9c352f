using UnityEngine;

/// <summary>
/// Calls UpdateEvent on every registered MimelixObject from its own Update.
/// </summary>
public class MimelixMain : MimelixMonoBehaviour
{
    private static MimelixMain instance;

    public MimelixObject[] AllGameElement;
    private MimelixObject[] temporaryArray;

    public static MimelixMain Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MimelixMain>();
                // If none exists in the scene, a new GameObject carrying this component is
                // created.
                if(instance == null)
                    instance = new GameObject().AddComponent<MimelixMain>();
            }
            return instance;
            
        }
    }

    void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
            //После перезагрузки сцены, Awake() скрипта снова вызывается и пытается создать экземпляр нового объекта
            //отличного от уже существующего. Поэтому из-за 'this != _instance' чтобы устранить
            //ошибку (у нас удаляется _instance, ссылающийся на экземпл¤р этого синглтона), просто удаляем фантом
        else if (this != instance)
            Destroy(gameObject);
    }



    /// <summary>
    /// The array grows by one each time and the old items are copied, so each add costs O(n). The
    /// new object goes last.
    /// </summary>
    public void AddGameElement(MimelixObject obj)
    {
        temporaryArray = AllGameElement;
        AllGameElement = new MimelixObject[temporaryArray.Length + 1];
        Lib.ArrayPassingThrough(AllGameElement, AddElementsToArray);
        AllGameElement[AllGameElement.Length - 1] = obj;
    }

    void UpdateElement(int i)
    {
        AllGameElement[i].UpdateEvent();
    }

    /// <summary>
    /// Copies only the indices the old array has, leaving the new last slot for obj.
    /// </summary>
    void AddElementsToArray(int i)
    {
        if (i < temporaryArray.Length)
        {
            AllGameElement[i] = temporaryArray[i];
        }
    }

    void Update()
    {
        Lib.ArrayPassingThrough(AllGameElement, UpdateElement);
    }
}
