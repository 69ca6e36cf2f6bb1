/*
 * Leaderboard start modes start at 1, so the default value 0 matches neither.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }
}
