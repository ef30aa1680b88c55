// Stands in for the SocialConnector native sharing plugin (namespace SocialConnector), as
// src/Lanlemex/UIModule/UIMainCanvas.cs calls it: SocialConnector.SocialConnector.Share(text, url, imagePath).
// Nothing is shared: the last share's text and image path are kept in static fields and it is printed as
// "[share] text | url | imagePath".
using System;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static string LastText { get; private set; }
        public static string LastImagePath { get; private set; }

        static SocialConnector()
        {
            UnityEngine.Engine.Resetting += () => { LastText = LastImagePath = null; };
        }

        public static void Share(string text, string url, string imagePath)
        {
            LastText = text;
            LastImagePath = imagePath;
            Console.Out.WriteLine("[share] " + text + " | " + url + " | " + imagePath);
        }
    }
}
