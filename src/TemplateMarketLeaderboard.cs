using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

/// <summary>
/// Market.Leaderboard: a leaderboard of the social platform, reached through ServiceCenter. The id
/// attribute names the board that Post(score) and Save report to; with a parameter attribute, Save
/// posts that parameter's value, signing the player in first when needed.
/// </summary>
public class TemplateMarketLeaderboard : TemplateBase
{
    string mId = string.Empty;
    TemplateUtParameter mParameter;
    ServiceCenter mService;

    public override void OnSetup(Tag tag)
    {
        Attribute id = tag.FindAttribute("id");
        if (id != null)
        {
            mId = id.Value;
        }
        Attribute parameter = tag.FindAttribute("parameter");
        if (parameter != null)
        {
            mParameter = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(parameter.Value);
        }
        mService = gameObject.AddComponent<ServiceCenter>();
    }

    public void Post(long score)
    {
        Post(mId, score);
    }

    public void Post(string leaderboardId, long score)
    {
        mService.ReportScore(leaderboardId, score);
    }

    public void Show(string leaderboardId)
    {
        mService.ShowLeaderboard(leaderboardId);
    }

    public void ShowAll()
    {
        mService.ShowAllLeaderboards();
    }

    public void Save()
    {
        if (mParameter == null)
        {
            return;
        }
        if (mService.IsAuthenticated)
        {
            Post(mParameter.ValueAsInteger);
        }
        else
        {
            mService.Authenticate(ok => { if (ok) Post(mParameter.ValueAsInteger); });
        }
    }
}
