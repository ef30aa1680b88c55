/*
 * Static helpers over Unity Ads. UNITY_ADS_ID must be assigned before init, which initializes only
 * on supported platforms. canPlay checks support and readiness before play is used.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

namespace ObroLin
{
    public class UnityAdsWrapper : MonoBehaviour
    {
        public static string UNITY_ADS_ID;
        
        public static void init()
        {
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize(UnityAdsWrapper.UNITY_ADS_ID);
            }
        }

        public static bool canPlay()
        {
            if (Advertisement.isSupported && Advertisement.IsReady())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static void play(Action<bool> callback)
        {
            ShowOptions showOptions = new ShowOptions();
            // Only a fully watched ad reports true. Skipped and failed results report false.
            showOptions.resultCallback = (res) => {
                if (res == ShowResult.Finished)
                {
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            };

            // A null placement id shows the default placement.
            Advertisement.Show(null, showOptions);
        }
    }
}
