/*
 * Keeps one camera controller across scene loads and shakes every camera found in the scene, plus
 * each object in ShakeController.shakes, along a curve. Shake restarts the timer. Each FixedUpdate
 * during a shake sets the x and y of all of them to animCamera evaluated at the elapsed time and
 * keeps their z, ending once the timer reaches one second. Init must run before a shake, because
 * it fills the camera list.
 */
using UnityEngine;

public class MainCameraController : MimelixMonoBehaviour
{
    public Camera GameplayCamera;

    public AnimationCurve animCamera;
    private bool isShaking = false;
    private float mTimer;
    private float timer = 1;
    private Camera[] allCamera;
    private static MainCameraController instance;

    public void Init()
    {
        
        // Keeps x and y but fixes the camera's depth at -50.
        SelfTransform.position = new Vector3(SelfTransform.position.x, SelfTransform.position.y, -50);

        GameplayCamera = GetComponent<Camera>();
        allCamera = FindObjectsOfType<Camera>();
        
    }

    public void Shake()
    {
        mTimer = 0.0f;
        isShaking = true;
    }

    public void FixedUpdate()
    {
        if (isShaking)
        {
            for (int i = 0; i < allCamera.Length; i++)
            {
                // Both axes take the same curve value, so the shake moves along a diagonal. The
                // positions are absolute, so when the shake ends everything stays at the curve's
                // last evaluated value instead of returning to where it started.
                allCamera[i].transform.position = new Vector3(animCamera.Evaluate(mTimer), animCamera.Evaluate(mTimer), allCamera[i].transform.position.z);
            }
            for (int i = 0; i < ShakeController.Instance.shakes.Length; i++)
            {
                ShakeController.Instance.shakes[i].transform.position = new Vector3(animCamera.Evaluate(mTimer), animCamera.Evaluate(mTimer), ShakeController.Instance.shakes[i].transform.position.z);
            }
            mTimer += Time.deltaTime;
            if (mTimer >= timer)
                ResetShake();
        }
    }

    private void ResetShake()
    {
        isShaking = false;
    }

    public static MainCameraController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MainCameraController>();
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



}
