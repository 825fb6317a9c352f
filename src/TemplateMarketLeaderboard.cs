/// <summary>
/// Market.Leaderboard: a named leaderboard. The game only looks it up by name; posting and
/// showing belong to the leaderboard's own job and are not written here.
/// </summary>
public class TemplateMarketLeaderboard : TemplateBase
{
}
