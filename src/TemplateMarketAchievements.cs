using UnityEngine;

/// <summary>
/// Market.Achievements: reports an achievement's progress to the social platform.
/// </summary>
public class TemplateMarketAchievements : TemplateBase
{
    public void Report(string id, int progress)
    {
        Social.ReportProgress(id, progress, success => Alvonor.Core.XLog.Out("Achievement " + id + ": " + success));
    }
}
