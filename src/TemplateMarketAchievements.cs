using UnityEngine;
using Alvonor.Core;

/// <summary>
/// Market.Achievements: reports an achievement's progress to the social platform, as
/// ServiceCenter.ReportAchievement does; nothing is reported while the player is not signed in. A
/// report that succeeds sets the reached parameter, if one is given, to true. Show opens the platform's
/// achievements screen and Save signs the player in when needed (both through ServiceCenter).
/// </summary>
public class TemplateMarketAchievements : TemplateBase
{
    public void Report(string id, int progress, IParameter reached = null)
    {
        if (!Social.localUser.authenticated)
        {
            XLog.Out("TemplateMarketAchievements.Report: failed - user not authenticated");
            return;
        }
        Social.ReportProgress(id, progress, success =>
        {
            XLog.Out("TemplateMarketAchievements.Report: " + (success ? "succeeded" : "failed"));
            if (success && reached != null)
            {
                reached.Value = true;
            }
        });
    }

    public void Show()
    {
        Service.ShowAllAchievements();
    }

    public void Save()
    {
        if (!Service.IsAuthenticated)
        {
            Service.Authenticate(ok => Alvonor.Core.XLog.Out("Achievements: signed in " + ok));
        }
    }

    ServiceCenter Service
    {
        get
        {
            ServiceCenter service = GetComponent<ServiceCenter>();
            return service != null ? service : gameObject.AddComponent<ServiceCenter>();
        }
    }
}
