/*
 * Shows a loading window and closes it on a purchase result or a timeout. When enabled, it
 * subscribes once to the market's purchase events (purchase windows only), then schedules a
 * timeout by method name. If no result arrives before the timeout, a purchase window swaps its
 * image for the description, and CloseWindowFailed follows two seconds later; a plain loading
 * window just hides its dialog. The window pauses Timer while enabled and Camera.main.depth is
 * negative, and unpauses it when disabled.
 */
using UnityEngine;
using System;

public class LoadWindowController : MimelixMonoBehaviour
{
    public bool IsForPurchase;

    public float TimeToLive = 15f;

    public GameObject Description;
    public GameObject Image;

    [HideInInspector]
    public TemplateMarket mTemplateMarket = null;

    /// <summary>
    /// Set only after the market events are subscribed, so re-enabling a purchase window does not
    /// add the handlers twice.
    /// </summary>
    private bool wasInit = false;
    private float mTTL;

    public bool IsStartToClose = false;

    /// <summary>
    /// Blocks both close methods until ResetTimeToLive or StartWindow clears the flag.
    /// </summary>
    public void SetLoadWindowHide()
    {
        IsStartToClose = true;
    }

    /// <summary>
    /// A plain loading window returns before setting wasInit, so OnEnable calls this on every
    /// enable without effect.
    /// </summary>
    public void Init()
    {
        if (!IsForPurchase)
        {
            return;
        }

        mTemplateMarket = TemplateRoot.Instance.FindTemplate<TemplateMarket>();

        mTemplateMarket.OnPurchaseFailed += CloseWindowFailed;
        mTemplateMarket.OnPurchaseSuccess += CloseWindowSuccess;

        wasInit = true;
    }

    void OnDisable()
    {
        if (Camera.main.depth < 0)
        {
            Timer.Instance.SetPause(false);
        }
        // CancelInvoke with no arguments drops every pending Invoke on this component, including
        // both timeouts.
        CancelInvoke();
        if (!IsForPurchase)
        {
            GUIController.Instance.isWasStartedPurchasing = false;
        }
    }

    /// <summary>
    /// Restarts the timers with a 0.5 s delay, so ConnectionProblem fires at 0.5 s and, for a plain
    /// window, CloseWindowFailed fires at 2.5 s.
    /// </summary>
    public void ResetTimeToLive()
    {
        mTTL = 0.5f;
        CancelInvoke();
        IsStartToClose = false;
        if (Description.activeSelf)
        {
            Description.SetActive(false);
        }

        if (!Image.activeSelf)
        {
            Image.SetActive(true);
        }
        // Invoke targets are looked up by name, so renaming these methods silently stops the
        // timers.
        Invoke("ConnectionProblem", mTTL);
        if (!IsForPurchase)
        {
            Invoke("CloseWindowFailed", mTTL + 2f);
        }
    }

    void StartWindow()
    {
        this.mTTL = this.TimeToLive;
        IsStartToClose = false;

        if (Description.activeSelf)
        {
            Description.SetActive(false);
        }

        if (!Image.activeSelf)
        {
            Image.SetActive(true);
        }
        Invoke("ConnectionProblem", mTTL);

        if (IsForPurchase)
        {
            Invoke("CloseWindowFailed", mTTL + 2f);
        }
    }

    private void CloseWindowFailed(object sender, EventArgs e)
    {
        CloseWindowFailed();
    }

    private void CloseWindowSuccess(object sender, EventArgs e)
    {
        CloseWindowSuccess();
    }

    void CloseWindowSuccess()
    {
        if (IsStartToClose)
        {
            return;
        }

        // Cancels the pending timeout so it cannot report a failure after this success.
        CancelInvoke();
        GUIWrapper.Instance.CommandDialogLoadPurchaseHide.Execute();
        AnaliticsController.Instance.EventOfBoughtSuccess();
        GUIController.Instance.isWasStartedPurchasing = false;
    }

    void CloseWindowFailed()
    {
        if (IsStartToClose)
        {
            return;
        }

        Debug.Log("CLoseWindow : isforpurchase = " + IsForPurchase + " !@!!!!!@!@!@!@!!!!");

        CancelInvoke();
        GUIWrapper.Instance.CommandDialogLoadPurchaseHide.Execute();
        AnaliticsController.Instance.EventOfBoughtFailed();
        GUIController.Instance.isWasStartedPurchasing = false;

        Debug.Log("CLoseWindow : isforpurchase = " + IsForPurchase + " !@!!!!!@!@!@!@!!!! Is WasStartedPurchasing = " + GUIController.Instance.isWasStartedPurchasing);
    }

    void ConnectionProblem()
    {
        if (!IsForPurchase)
        {
           GUIWrapper.Instance.CommandDialogLoadHide.Execute();
            return;
        }

        if (!Description.activeSelf)
        {
            Description.SetActive(true);
        }

        if (Image.activeSelf)
        {
            Image.SetActive(false);
        }
    }

    void OnEnable()
    {
        if (!wasInit)
        {
            Init();
        }
        // StartWindow runs after Init, so a purchase window is already subscribed when its timers
        // start.
        StartWindow();
        if (Camera.main.depth < 0)
        {
            Timer.Instance.SetPause(true);
        }
    }
}
