// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: plays no video and reports
// every show as finished.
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
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: show " + placementId);
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
