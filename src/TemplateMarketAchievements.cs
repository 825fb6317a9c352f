using UnityEngine;

/// <summary>
/// Market.Achievements: reports an achievement's progress to the social platform; Show opens the
/// platform's achievements screen and Save signs the player in when needed, since the platform keeps
/// the achievements of a signed-in player only (both through ServiceCenter).
/// </summary>
public class TemplateMarketAchievements : TemplateBase
{
    public void Report(string id, int progress)
    {
        Social.ReportProgress(id, progress, success => Alvonor.Core.XLog.Out("Achievement " + id + ": " + success));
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
