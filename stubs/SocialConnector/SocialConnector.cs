// Stands in for the SocialConnector native sharing plugin (namespace SocialConnector), as
// src/Lanlemex/UIModule/UIMainCanvas.cs calls it: SocialConnector.SocialConnector.Share(text, url, imagePath).
// Nothing is shared: the last share is kept in static fields and printed as "[share] text | url | imagePath".
using System;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static string LastText { get; private set; }
        public static string LastUrl { get; private set; }
        public static string LastImagePath { get; private set; }
        /// <summary>How many times Share was called since the start (or Engine.Reset).</summary>
        public static int ShareCount { get; private set; }

        static SocialConnector()
        {
            UnityEngine.Engine.Resetting += () => { LastText = LastUrl = LastImagePath = null; ShareCount = 0; };
        }

        public static void Share(string text, string url, string imagePath)
        {
            LastText = text;
            LastUrl = url;
            LastImagePath = imagePath;
            ShareCount++;
            Console.Out.WriteLine("[share] " + text + " | " + url + " | " + imagePath);
        }
    }
}
