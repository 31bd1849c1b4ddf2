// Stand-in for Google Play Games and the engine's Social API: there is no sign-in service here,
// so sign-in is refused and score and achievement reports answer false; each call prints.
using System;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void Activate() { UnityEngine.Engine.Print("PlayGamesPlatform.Activate"); }
    }
}

namespace UnityEngine
{
    public class LocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            Engine.Print("Social.localUser.Authenticate: refused, no sign-in service");
            callback(false);
        }
    }

    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Print("Social.ReportScore: " + score + " to " + board + ": not signed in");
            callback(false);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Engine.Print("Social.ReportProgress: " + achievementID + " " + progress + ": not signed in");
            callback(false);
        }

        public static void ShowLeaderboardUI() { Engine.Print("Social.ShowLeaderboardUI"); }
    }
}
