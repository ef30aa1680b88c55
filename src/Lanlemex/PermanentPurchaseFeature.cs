/*
 * Serializable purchase records: an ad-removal flag and dated purchase entries.
 */
using System;

namespace Lanlemex
{
    [Serializable]
    public class PermanentPurchaseFeature
    {
        public bool removeAd;
    }

    [Serializable]
    public class PermanentPurchaseHistory
    {
        public string id;
        public DateTime actionDate;
    }
}
