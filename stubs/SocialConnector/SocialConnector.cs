// Stands in for the SocialConnector native sharing plugin (namespace SocialConnector), as
// src/Lanlemex/UIModule/UIMainCanvas.cs calls it: SocialConnector.SocialConnector.Share(text, url, imagePath).
// Nothing is shared: it is printed as "[share] text | url | imagePath".
using System;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string imagePath)
        {
            Console.Out.WriteLine("[share] " + text + " | " + url + " | " + imagePath);
        }
    }
}
