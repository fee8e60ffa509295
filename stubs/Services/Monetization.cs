// Stand-in for Unity Ads (UnityEngine.Monetization): supported, every placement is ready once
// Initialize is called, and showing an ad reports at once, Finished unless a test sets another
// result. No ad is shown.
using System;

namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }
    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent
    {
        public string placementId;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        // The result the next shows report; a test sets it.
        public static ShowResult result = ShowResult.Finished;
        public void Show(ShowAdCallbacks callbacks) => callbacks?.finishCallback?.Invoke(result);
    }

    public static class Monetization
    {
        static bool initialized;
        public static bool isSupported => true;
        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady(string placementId) => initialized;
        public static PlacementContent GetPlacementContent(string placementId) =>
            initialized ? new ShowAdPlacementContent { placementId = placementId } : null;
    }
}
