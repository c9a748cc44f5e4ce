// Stand-in for Unity Ads (UnityEngine.Advertisements): every placement is ready; Show "plays" at once.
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
        // The result the next shown ads report (tests set it); Engine.Reset puts back Finished.
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId) { Show(placementId, null); }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[Ads] " + placementId + ": " + NextResult);
            if (options != null && options.resultCallback != null) options.resultCallback(NextResult);
        }

        internal static void Reset() { NextResult = ShowResult.Finished; }
    }
}
