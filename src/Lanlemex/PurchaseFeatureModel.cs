using UnityEngine;

namespace Lanlemex
{
    /// <summary>
    /// The purchased features (remove ads), kept in DatabaseManager.featureData.
    /// </summary>
    public class PurchaseFeatureModel : MonoBehaviour
    {
        public bool isRemoveAd()
        {
            return Lanlemex.DatabaseManager.i.featureData.removeAd;
        }

        /// <summary>
        /// Turns remove-ads on without a purchase record (a restore).
        /// </summary>
        public void setRemoveAd()
        {
            Lanlemex.DatabaseManager.i.featureData.removeAd = true;
            Lanlemex.DatabaseManager.i.saveForFeature();
        }

        public void setRemoveAd(string item_id)
        {
            setRemoveAd();
            PurchaseLogic.log(item_id);
        }
    }
}
