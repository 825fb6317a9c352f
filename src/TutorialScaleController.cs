using UnityEngine;

/// <summary>
/// One aspect band: panels get ScaleX and ScaleY when the camera aspect is below CameraAspect.
/// </summary>
[System.Serializable]
public class TutorialAspectCamera
{
[Header("Scale")]
    public float ScaleX;
    public float ScaleY;
[Header("Aspect")]
    public float CameraAspect;
}

public class TutorialScaleController : MimelixMonoBehaviour {
    public RectTransform left;
    public RectTransform right;
    public RectTransform[] Tutorials;
    public RectTransform backFio;
    public bool IsScale;
    public TutorialAspectCamera[] Aspects;
public float WidthOfButtons = 460f;
public RectTransform Scroll;
float WidthOfScroll = 483f;
    private RectTransform mRectTransform;
    private float mCoef;

    private void FindResolution()
    {
        // Aspects must be sorted by ascending CameraAspect, since the first entry above the
        // current aspect wins. If none matches, scales stay unchanged and mCoef is 1.
        mCoef = 1;
        for (int i = 0; i < Aspects.Length; i++)
        {
            if (MainCameraController.Instance.GameplayCamera.aspect - Aspects[i].CameraAspect < 0)
            {
                // Ratio of new to old X scale, taken before the loop overwrites Tutorials[0].
                // Example: old 1.0, ScaleX 0.8 gives 0.8.
                mCoef = Aspects[i].ScaleX / Tutorials[0].localScale.x;

                for (int j = 0; j < Tutorials.Length; j++)
                {
                    Tutorials[j].localScale = new Vector3(Aspects[i].ScaleX, Aspects[i].ScaleY, Tutorials[j].localScale.z);
                }
      
                return;
            }
        }
    }

    private void Start()
    {
        mRectTransform = GetComponent<RectTransform>();       
    }

    private void OnEnable()
    {
        // Runs before the null check, so mCoef is set before the width is multiplied. Without a
        // matching aspect, mCoef is 1 and the width is kept.
        FindResolution();
        if (mRectTransform == null)
        {
            mRectTransform = GetComponent<RectTransform>();
        }

        // Width is multiplied by the ratio of new to old scale, so a later enable in the same band
        // keeps it.
        mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x * mCoef, mRectTransform.sizeDelta.y);

        // Half the gap between the right edges of backFio and this panel. Example: edges 600 and
        // 500 give 50.
        right.anchoredPosition = new Vector2(0.5f * (backFio.anchoredPosition.x + backFio.rect.width * 0.5f - (mRectTransform.anchoredPosition.x + mRectTransform.rect.width * 0.5f)), right.anchoredPosition.y);
        // Mirrors the right offset and reuses right's y position.
        left.anchoredPosition = new Vector2(-0.5f * (backFio.anchoredPosition.x + backFio.rect.width * 0.5f - (mRectTransform.anchoredPosition.x + mRectTransform.rect.width * 0.5f)), right.anchoredPosition.y);
// Only the narrowest band, Aspects[0], widens the scroll to WidthOfScroll.
if(MainCameraController.Instance.GameplayCamera.aspect - Aspects[0].CameraAspect < 0)
{
Scroll.sizeDelta = new Vector2(WidthOfScroll,Scroll.sizeDelta.y);
}
    }
}
