/*
 * Static game-wide settings: a simple-mode switch and its merge count, store identifiers for both
 * platforms, the bundle version, web addresses for legal pages, the site and sharing, and the map
 * size.
 */
using UnityEngine;

namespace Lanlemex
{
    public class Define
    {
        /// <summary>
        /// Left unassigned, so simple mode starts off (false) until something sets it.
        /// </summary>
        public static bool SIMPLE_MODE;
        public static int SIMPLE_MERGE_COUNT = 7;
        public static string IOS_APP_ID = "1000000001";
        public static string AN_APP_ID = "com.example.lanlemex";
        public static string BUNDLE_VERSION = "1.0.0";
        public static string PRIVACY_URL = "https://example.com/lanlemex/privacy";
        public static string TOS_URL = "https://example.com/lanlemex/terms";
        public static string SITE_URL = "https://example.com/lanlemex/";
        public static string SHARE_URL_TEXT = "https://example.com/lanlemex/download";
        public static int		MAP_SIZE					= 4;	// マップサイズ
    }
}
