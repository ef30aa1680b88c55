using UnityEngine;
using System;

namespace ObroLin
{
    /// <summary>
    /// Reward videos and interstitials over UnityAdsWrapper, with the ad id of UnityAdsSetting.
    /// Nothing is shown once ads are removed.
    /// </summary>
    public class ADService : Tack.SingletonMonoBehaviour<ADService>
    {
        void Start()
        {
            UnityAdsWrapper.UNITY_ADS_ID = FindObjectOfType<UnityAdsSetting>().getId();
            UnityAdsWrapper.init();
        }

        public bool canPlayMovie()
        {
            return !FindObjectOfType<Lanlemex.PurchaseFeatureModel>().isRemoveAd() && UnityAdsWrapper.canPlay();
        }

        public void playMovie(Action<bool> callback)
        {
            UnityAdsWrapper.play(callback);
        }

        /// <summary>
        /// Shows an interstitial with the given chance in percent.
        /// </summary>
        public void showInterstitial(int rate)
        {
            if (UnityEngine.Random.Range(0, 100) < rate && canPlayMovie())
            {
                UnityAdsWrapper.play((bool res) => { });
            }
        }
    }
}
