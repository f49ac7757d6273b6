// Stand-in for the engine's ad service: it shows nothing and reports how the ad ended.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>
        /// How every ad ends; Finished unless a test asks for another result.
        /// </summary>
        public static ShowResult result = ShowResult.Finished;

        /// <summary>
        /// How many ads were asked for.
        /// </summary>
        public static int shown;

        public static bool isSupported => true;
        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady() => isInitialized;

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            shown++;
            Debug.Log("Advertisement: an ad is shown (" + result + ")");
            options?.resultCallback?.Invoke(result);
        }
    }
}
