/*
 * Shows or hides a market tab panel, with an optional animation clip played first.
 */
using UnityEngine;

public class TemplateUiMarketTab : TemplateBase
{
    private Coroutine corotine;

    public void ShowBar()
    {
        gameObject.SetActive(true);
    }

    public void ShowBar(AnimationClip clip)
    {
        gameObject.SetActive(true);
        UTGameObject.Play(gameObject, clip);
        // Stopping the pending delayed call keeps an earlier HideBar from deactivating the tab
        // after this show.
        if (corotine != null)
        {
            UTCoroutine.StopInvoke(this, corotine);
        }
        corotine = UTCoroutine.DelayInvoke(this, () =>
        {
            gameObject.SetActive(true);
        }, clip.length * 1.1f);
    }

    public void HideBar()
    {
        gameObject.SetActive(false);
    }

    public void HideBar(AnimationClip clip)
    {
        UTGameObject.Play(gameObject, clip);
        gameObject.SetActive(true);
        // The object stays active while the hide clip plays and is deactivated after 110% of the
        // clip length, for example 0.55 s for a 0.5 s clip.
        if (corotine != null)
        {
            UTCoroutine.StopInvoke(this, corotine);
        }
        corotine = UTCoroutine.DelayInvoke(this, () =>
        {
            gameObject.SetActive(false);
        }, clip.length * 1.1f);
    }
}
