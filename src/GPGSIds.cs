/*
 * Holds one leaderboard ID string constant per theme (valley, sky, forest), readable program-wide.
 */
using UnityEngine;

public static class GPGSIds
{
    public const string leaderboard_top_score__valley = "YOUR_LEADERBOARD_ID_VALLEY";
    public const string leaderboard_top_score__sky = "YOUR_LEADERBOARD_ID_SKY";
    public const string leaderboard_top_score__forest = "YOUR_LEADERBOARD_ID_FOREST";
}
