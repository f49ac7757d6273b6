// Stand-in for the engine's ad service: it shows nothing, and reports each ad as watched to the end.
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
            Debug.Log("Advertisement: an ad is shown and watched to the end");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
