// Stand-in for Unity Ads (no ad network here): supported, ready once initialised, and Show prints
// that an ad was shown.
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Engine.Print("Advertisement.Initialize: " + gameId);
        }

        public static bool IsReady() { return isInitialized; }

        public static void Show() { Engine.Print("Advertisement.Show: an ad was shown"); }
    }
}
