// Stands in for the engine's ads library (UnityEngine.Advertisements), as src/ObroLin/UnityAdsWrapper.cs calls it
// (called members only). An ad is always ready and a shown ad finishes: nothing is displayed; the show is
// printed ("[ads] show <placement>") and options.resultCallback(ShowResult.Finished) follows on
// the next frame, so reward paths run.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished = 2 }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        /// <summary>Nothing to start: the ads are always ready.</summary>
        public static void Initialize(string gameId, bool testMode = false) { }

        public static bool IsReady(string placementId = null) => true;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.Out.WriteLine("[ads] show " + (placementId ?? "default"));
            var callback = showOptions?.resultCallback;
            if (callback != null) Engine.NextFrame(() => callback(ShowResult.Finished));
        }
    }
}
