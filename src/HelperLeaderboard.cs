/*
 * A MonoBehaviour offering login, leaderboard and achievement display, and score and progress
 * reporting. Each method returns at once and keeps no state.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class HelperLeaderboard : MonoBehaviour
{
	void Start()
	{
	}

    public void Login()
    {
    }

    public void ShowLeaderboard()
    {
    }

    public void ReportScoreToLeaderboard(string leaderboardId, int score)
    {
    }

    public void ReportProgressToLeaderboard(string achievementID, double progress)
    {
    }

    public void ShowAchievements()
    {
    }
}
