// Ad-service stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialised, and every
// ad shown is reported finished. No ad is shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        internal static bool s_initialized;
        public static void Initialize(string gameId) { s_initialized = true; }
        public static bool IsReady(string placementId) { return s_initialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
