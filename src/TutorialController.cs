using UnityEngine;

/// <summary>
/// Pages of the tutorial: the left and right buttons show the previous and the next page.
/// </summary>
public class TutorialController : MimelixMonoBehaviour
{
    public static TutorialController Instance;
    public GameObject[] Pages = new GameObject[0];
    private int mIndex;

    void Awake()
    {
        Instance = this;
    }

    public void AnimateLeft()
    {
        Show(mIndex - 1);
    }

    public void AnimateRight()
    {
        Show(mIndex + 1);
    }

    private void Show(int index)
    {
        if (index < 0 || index >= Pages.Length)
        {
            return;
        }
        Pages[mIndex].SetActive(false);
        mIndex = index;
        Pages[mIndex].SetActive(true);
    }
}
