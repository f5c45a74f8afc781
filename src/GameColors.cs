/*
 * Supplies fixed leaderboard row colours for the top three ranks and for the viewing player's own
 * row, as shared static values.
 */
using UnityEngine;

public static class GameColors
{
	public static Color leaderboardRow_Rank1 = new Color(1.0f, 0.8392157f, 0.0f); // FFD700
	public static Color leaderboardRow_Rank2 = new Color(0.69803923f, 0.7137255f, 0.7137255f); // B2B6B6
	public static Color leaderboardRow_Rank3 = new Color(0.9137255f, 0.60784316f, 0.06666667f); // E99B11
	public static Color leaderboardRow_MyRank = new Color(0.3882353f, 0.3764706f, 0.1764706f); // 63602D
}
