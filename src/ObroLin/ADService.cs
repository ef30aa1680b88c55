using UnityEngine;
using System;

namespace ObroLin
{
    /// <summary>
    /// Reward videos and interstitials over UnityAdsWrapper, with the ad ids of UnityAdsSetting.
    /// Nothing is shown once ads are removed.
    /// </summary>
    public class ADService : Tack.SingletonMonoBehaviour<ADService>
    {
        void Start()
        {
            UnityAdsSetting setting = FindObjectOfType<UnityAdsSetting>();
            if (setting != null)
            {
                UnityAdsWrapper.UNITY_ADS_ID = setting.getId();
            }
            UnityAdsWrapper.init();
        }

        private bool isRemoved()
        {
            Lanlemex.PurchaseFeatureModel feature = FindObjectOfType<Lanlemex.PurchaseFeatureModel>();
            return feature != null && feature.isRemoveAd();
        }

        public bool canPlayMovie()
        {
            return !isRemoved() && UnityAdsWrapper.canPlay();
        }

        public void playMovie(Action<bool> callback)
        {
            if (!canPlayMovie())
            {
                callback(false);
                return;
            }
            UnityAdsWrapper.play(callback);
        }

        /// <summary>
        /// Shows an interstitial with the given chance in percent.
        /// </summary>
        public void showInterstitial(int rate)
        {
            if (UnityEngine.Random.Range(0, 100) >= rate || !canPlayMovie())
            {
                return;
            }
            UnityAdsWrapper.play((bool res) => { });
        }
    }
}
