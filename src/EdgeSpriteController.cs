/*
 * Sizes and places the border shadow to suit the camera aspect, and reveals the border sprites
 * shortly after Init. Init hides both renderers and applies the first CameraAspects entry whose
 * aspect exceeds the camera's: the Rect's width and height become the shadow's scale, and its x
 * and y become its local position. EdgePauseController re-enables both renderers after 0.2 s.
 */
using UnityEngine;

[System.Serializable]
public class MainCameraAspect
{
    public float CameraAspect;
    public Rect Border;
}

public class EdgeSpriteController : MimelixMonoBehaviour
{

    public static EdgeSpriteController Instance;
    public MainCameraAspect[] CameraAspects;

    public SpriteRenderer Shadow;

    void Awake()
    {
        Instance = this;
    }


    public void Init()
    {
        Shadow.enabled = false;
        SelfSpriteRenderer.enabled = false;
        FindResolution();
        EdgePauseController.Instance.InvokeTimer(gameObject, EnadleSprite, 0.2f);
    }

    void EnadleSprite()
    {
        Shadow.enabled = true;
        SelfSpriteRenderer.enabled = true;
    }

    void FindResolution()
    {
        for (int i = 0; i < CameraAspects.Length; i++)
        {
            // First match wins, so entries should be ordered with the narrowest aspect first.
            if (MainCameraController.Instance.GameplayCamera.aspect - CameraAspects[i].CameraAspect < 0)
            {
                Shadow.transform.localScale = new Vector3(CameraAspects[i].Border.width,
                    CameraAspects[i].Border.height,
                    Shadow.transform.localScale.z);
                Shadow.transform.localPosition = new Vector3(CameraAspects[i].Border.x,
                    CameraAspects[i].Border.y,
                    Shadow.transform.localPosition.z);
                return;
            }
        }

        // When the camera is at least as wide as every entry, the shadow's GameObject is
        // deactivated. Re-enabling its renderer later then leaves it still invisible.
        Shadow.gameObject.SetActive(false);
    }
}
