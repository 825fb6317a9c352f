/*
 * Scene-persistent singleton that reports whether the web is reachable. CheckInternetConnection
 * stops earlier probes, starts two download probes at once and arms a five-second StopCore
 * timeout. The first probe to succeed calls the stored callback with true, cancels the timeout and
 * stops both probes. Otherwise StopCore hands the shared isConnect flag to the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using WWW = UnityEngine.WWW;

public class InternetConnection : MonoBehaviour {

    static InternetConnection instance;
    public static InternetConnection Instance
    {
        get
        {
            if (instance == null)
            {
                // Reuses a component already in the scene, or else creates a GameObject to carry
                // one, so callers need none placed in advance.
                instance = FindObjectOfType<InternetConnection>();
                if (instance == null)
                {
                    instance = new GameObject("Check Internet Connection").AddComponent<InternetConnection>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // The first instance to wake keeps the slot and survives scene loads; later copies destroy
        // their GameObject.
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

    bool isConnect;
    public bool IsHaveConnecttion
    {
        get
        {
            return isConnect;
        }
        private set
        {

        }
    }


    Coroutine core, core2;
    System.Action<bool> mAction;
    int indexId;
    public void CheckInternetConnection(System.Action<bool> action)
    {
        ClearCore();
        // Reset so that a result left over from an earlier call is not reported again.
        isConnect = false;
        mAction = action;
        this.core = StartCoroutine(WWWIt("https://www.google.com", (x) =>
            {
                if (x)
                {
                    mAction(x);
                    this.CancelInvoke("StopCore");
                    ClearCore();
                }
            }));

        this.core2 = StartCoroutine(WWWIt("http://www.baidu.com",(x) =>
            {
                if (x)
                {
                    mAction(x);
                    this.CancelInvoke("StopCore");
                    ClearCore();
                }
            }));

        // After 5 seconds StopCore reports the result; a failed probe never reports on its own. The
        // timeout of an earlier call is dropped with its probes, so each call is answered once.
        this.CancelInvoke("StopCore");
        this.Invoke("StopCore", 5);
    }

    /// <summary>
    /// Called through Invoke by its name string, so renaming it breaks the timeout.
    /// </summary>
    public void StopCore()
    {
        if (isConnect == false)
        {
            ClearCore();
            isConnect = false;
        }
        mAction(isConnect);
    }

    void ClearCore()
    {
        if (core != null)
        {
            StopCoroutine(core);
        }
        if (core2 != null)
        {
            StopCoroutine(core2);
        }
    }

    IEnumerator WWWIt(Action<bool> DoOnComplete)
    {
        yield return WWWIt("https://www.google.com", DoOnComplete);
    }

    IEnumerator WWWIt(string url, Action<bool> DoOnComplete)
    {
        WWW www = new WWW(url);
        // The loop only waits until progress leaves zero, and error is read at that point.
        while (www.progress == 0)
        {
            yield return null;
        }

        if (www.error != null)
        {
            isConnect = false;
        }
        else
        {
            isConnect = true;
        }

        www.Dispose();

        // The callback receives the shared isConnect, which the other probe also writes.
        DoOnComplete(isConnect);
    }

    IEnumerator PingIt(Action<bool> DoOnComplete)
    {
        string[] ip = { "203.0.113.10", "173.194.113.223", "46.228.47.114", "203.0.113.11" };

        // indexId persists between calls, so each ping targets the address left by the last
        // failure.
        Ping ping = new Ping(ip[indexId]);
       
        while (!ping.isDone)
        {
            yield return null;
        }
        Debug.Log("ping time = " + ping.time + " Index = " + indexId);
        if (ping.time >= 0)
        {
            isConnect = true;
        }
        else
        {
            // A failed ping moves on to the next address, wrapping from index 3 back to 0.
            indexId = (indexId + 1) % ip.Length;
            isConnect = false;
        }

        DoOnComplete(isConnect);
    }

}
