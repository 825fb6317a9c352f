using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Assertions.Comparers;
using UnityEngine.Internal;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class Initializator : MimelixMonoBehaviour
{
    public static Initializator Instance;
    public string stringg = string.Empty;
    public string IdAndroidUser
    {
        get
        {
            #if UNITY_ANDROID
            return ((GooglePlayGames.PlayGamesPlatform)Social.Active).GetUserId();
            #else
            return Social.localUser.id;
            #endif
        }
        set
        {
        }
    }
	
    void Awake()
    {
        Application.targetFrameRate = 35;
        Input.multiTouchEnabled = false;
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool ok) =>
        {
            if (ok)
            {
                StartLoadUserData();
            }
        });
        Init();
    }

    public void Init()
    {
        GUIWrapper.Instance.Init();
        AnaliticsController.Instance.Init();
        Resources.UnloadUnusedAssets();
        AudioController.Instance.Init();
        MainCameraController.Instance.Init();
        LevelGenerator.Instance.Init();
        AchievementsController.Instance.Init();
        MusicController.Instance.Init();
        GUIController.Instance.Init();
        if(FB.IsInitialized){
            ActivateApp();
        }else{
            FB.Init(() => {
                ActivateApp();
            });
        }

		GoogleAnalyticsV3.instance.StartSession	();
    }

    void CheckLink(string link)
    {
        if (link.StartsWith("puxers"))
        {
            var deepLinkIndex = link.IndexOf("puxers://installs/");
            if (deepLinkIndex >= 0)
            {
                var clearedLink = link.Remove(deepLinkIndex, 18);
                var indexKey = clearedLink.IndexOf('?');
                if (indexKey >= 0)
                {
                    clearedLink = clearedLink.Remove(indexKey);
                }
                clearedLink = clearedLink.Trim(',', '.', '%', '_', '-', '?', '!', ':');
                if (clearedLink.Length > 0)
                {
                    var parameter = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>("Parameter.Install.From");
                    parameter.Value = clearedLink;
                    Debug.Log("param value = " + parameter.Value);
                }
            }
            var analitics = TemplateRoot.Instance.FindTemplate<TemplateInAnalytics>();
            if (analitics != null)
            {
                analitics.LogEvent("facebookInstall");
            }
            Debug.Log("facebook install");
        }
    }


    void AppLinkResultCallBack(IAppLinkResult result)
    {
        foreach (string key in result.ResultDictionary.Keys)
        {
            Debug.Log("key = " + key + " result = + " + result.ResultDictionary[key]);
        }
        if (result.ResultDictionary.ContainsKey("url"))
        {
            string link = result.ResultDictionary["url"].ToString();
            CheckLink(link);
        }
    }

    void OnApplicationQuit()
    {
        GoogleAnalyticsV3.instance.StopSession();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                ActivateApp();
            }
            else
            {
                FB.Init(() =>
                {
                    ActivateApp();
                });
            }
        }
    }

    string GetAppLinkAndroid()
    {
        var core = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = core.GetStatic<AndroidJavaObject>("currentActivity");
        var deepLinkClass = new AndroidJavaObject("prirator.mimelix.com.getdeeplink.GetDeepLink");
        return deepLinkClass.Call<string>("GetDeepLink", activity);
    }

    private void ActivateApp()
    {
        FB.ActivateApp();
#if UNITY_ANDROID
        string deepLink = GetAppLinkAndroid();
        CheckLink(deepLink);
#endif
    }

    public void StartLoadUserData()
    {
        SaveInApp42Template.GetData(IdAndroidUser);
    }

    public void LogOut()
    {
        #if UNITY_ANDROID
        if (Social.localUser.authenticated)
        ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
        #endif
    }

    public void SetUserData()
    {
        SaveInApp42Template.SetData(IdAndroidUser, GUIWrapper.Instance.ParameterBestScore.ValueAsInteger);
    }
}
