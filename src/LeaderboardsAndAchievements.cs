/*
 * Activates Google Play Games as the Social backend, then signs the user in while the loading
 * screen is shown. It ends loading either on the sign-in result or on the loading screen's
 * timeout. The sign-in result is stored in UIManager, and ShowLeaderboards checks it. Achievement
 * reports are recorded in PlayerPrefs so that one already confirmed is not sent again.
 */
using UnityEngine;
using GooglePlayGames;

public class LeaderboardsAndAchievements : MonoBehaviour
{
    public enum Achievements
    {
        Costume1,
        Costume3,
        Costume5,
        Costume10,
        Costume15,
    }

    public static LeaderboardsAndAchievements Instance;
    public LoadingScreen loadingScreen;

    private const string leaderboardId = "LEADERBOARD_ID_PLACEHOLDER";

    private const string costume1 = "ACHIEVEMENT_COSTUME_1_ID_PLACEHOLDER";
    private const string costume3 = "ACHIEVEMENT_COSTUME_3_ID_PLACEHOLDER";
    private const string costume5 = "ACHIEVEMENT_COSTUME_5_ID_PLACEHOLDER";
    private const string costume10 = "ACHIEVEMENT_COSTUME_10_ID_PLACEHOLDER";
    private const string costume15 = "ACHIEVEMENT_COSTUME_15_ID_PLACEHOLDER";

    void Awake ()
    {
        // Shown in Awake so it covers the screen before sign-in begins.
        loadingScreen.gameObject.SetActive(true);

        Instance = this;

        PlayGamesPlatform.Activate();
    }

    void Start ()
    {
        // The timeout is started before sign-in, so loading still ends if the callback never
        // arrives.
        loadingScreen.StartTimeOutTimer();

        Social.localUser.Authenticate((bool success) =>
        {        
            if (success)
            {
                Debug.Log("Authentication successful");
                UIManager.Instance.socialAuthenticated = true;
                // A successful sign-in keeps the loading screen up 1s longer. A failed one ends
                // loading at once.
                loadingScreen.EndLoading(1f);
            }
            else
            {
                Debug.Log("Authentication failed");
                UIManager.Instance.socialAuthenticated = false;
                loadingScreen.EndLoading(0f);
            }
        });
    }

    public void ReportAchievement (Achievements achievementEnum)
    {
        string achievementId = GetAchievementId(achievementEnum);

        // The key is "Achievement" followed by the enum name. It is set to 1 only on a successful
        // callback, so a failed report is tried again on the next call.
        if (PlayerPrefs.GetInt("Achievement" + achievementEnum.ToString()) == 1)
        {
            return;
        }
        
        // Reporting 100 percent progress unlocks the achievement.
        Social.ReportProgress(achievementId, 100.0f, result =>
        {
            if (result == true)
            {
                Debug.Log("Successfully reported achievement progress: " + achievementId);
                PlayerPrefs.SetInt("Achievement" + achievementEnum.ToString(), 1);
            }
            else
            {
                Debug.Log("Failed to report achievement: " + achievementId);
            }
        });
    }

    string GetAchievementId (Achievements achievementEnum)
    {
        switch (achievementEnum)
        {
            case Achievements.Costume1:
            return costume1;

            case Achievements.Costume3:
            return costume3;

            case Achievements.Costume5:
            return costume5;

            case Achievements.Costume10:
            return costume10;

            case Achievements.Costume15:
            return costume15;
        }

        return string.Empty;
    }

    /// <summary>
    /// The result is only logged and nothing is retried.
    /// </summary>
    public void ReportScore(int score)
    {
        Social.ReportScore(score, leaderboardId, result =>
        {
            if (result == true)
            {
                Debug.Log("Successfully reported score");
            }
            else
            {
                Debug.Log("Failed to report score");
            }
        });
    }

    /// <summary>
    /// Off mobile this always fails. On mobile it needs a successful sign-in, and otherwise the
    /// leaderboard error popup is shown.
    /// </summary>
    public void ShowLeaderboards ()
    {
        bool failed = false;

        if (!Application.isMobilePlatform)
        {
            failed = true;
        }
        else
        {
            if (UIManager.Instance.socialAuthenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                failed = true;
            }
        }
  
        if (failed)
        {
            ErrorMessage.Instance.ShowErrorMessage("leaderboards", "please login to google play to use the leaderboards", 0f, ErrorMessage.ErrorType.LeaderboardError);
        }

    }
}
