/*
 * Opens the app's Android store listing, built from Define.AN_APP_ID, and then posts an onReview
 * notification. CanReviewInApp reports a flag that starts false.
 */
using UnityEngine;

namespace Lanlemex
{
    public class ReviewManager : ManagerBase<ReviewManager>
    {
        private bool _canReviewInApp = false;

        public bool CanReviewInApp
        {
            get { return _canReviewInApp; }
        }

		[Header("-----各OSのID-----")]
        private int _iosID = int.Parse(Define.IOS_APP_ID);
        private string _androidID = Define.AN_APP_ID;

		void Awake() { 
			
		}

        public void RequestReview()
        {
            Application.OpenURL("market://details?id=" + _androidID);
            NotificationCenter.DefaultCenter.PostNotification(this, "onReview");
        }
    }
}
