/*
 * Leaderboard time spans run from 1 to 3, so the default value 0 matches none of them.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
}
