// Stand-in for the ad service (not the service): there is no ad network here. No ad is ever ready
// unless a test's own call to MakeReady makes one ready with the result it chooses.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static ShowResult? readyAd;

        /// <summary>For a test only: the next ad is ready and ends with this result.</summary>
        public static void MakeReady(ShowResult result) { readyAd = result; }

        public static bool IsReady() { return readyAd.HasValue; }
        public static bool IsReady(string placementId) { return IsReady(); }
        public static void Show(ShowOptions options) { Show(null, options); }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = readyAd ?? ShowResult.Failed;
            readyAd = null;
            options?.resultCallback?.Invoke(result);
        }

        internal static void Reset() { readyAd = null; }
    }
}
