/*
 * Leaderboard collections start at 1, so the default value 0 names neither one.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2,
    }
}
