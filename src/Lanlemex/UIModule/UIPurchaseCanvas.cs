/*
 * Drives the in-app purchase window: it slides and rotates a panel into view, fills six buttons (a
 * reward-video offer, ad removal and four gem tiers) from PurchaseManager's product list, and
 * turns button taps into purchases, a restore or a rewarded movie. Results come back through the
 * NotificationCenter "onPurchaseResponse" message registered in Awake, and appear as a thank-you
 * dialog, a gift canvas or an info/error dialog. Buttons and products are paired by position: the
 * movie button is slot 0 and product n drives slot n+1, so the product list order must match the
 * button order and the list indexes in onClickButton. The is_moving flag, shared by show and
 * close, drops any open or close request while a tween runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using DG.Tweening;

using Lanlemex.GameModule;

namespace Lanlemex.UIModule {
	public class UIPurchaseCanvas : MonoBehaviour {
		/// <summary>
		/// First child of this object; it is hidden in Awake and switched on or off to show or hide
		/// the whole window, while window itself is only tweened.
		/// </summary>
		Transform wrapper;
		public Transform window;
		public Transform closeButton;

		/// <summary>
		/// Length in seconds of both the open and the close tween.
		/// </summary>
		float base_duration = 0.5f;
		/// <summary>
		/// True from the start of a show or close tween until its rotation tween completes; while
		/// set, both _show and close return at once.
		/// </summary>
		bool is_moving;
		/// <summary>
		/// Window position captured in Awake, used by close as the target the window slides back
		/// to.
		/// </summary>
		Vector3 originalMenuPos;

		Transform _movieButton;
		Transform _adsButton;

		Transform _tierButton3;
		Transform _tierButton5;
		Transform _tierButton10;
		Transform _tierButton18;
		/// <summary>
		/// Fixed order Movie, RemoveAds, Tier3, Tier5, Tier10, Tier18; render writes product n into
		/// slot n+1, so this order must match PurchaseManager.getList().
		/// </summary>
		List<Transform> buttonList;

		//ios only
		Text _restoreText;


		public enum FROM_TYPE {
			NORMAL,
			RIVIVAL
		}
		/// <summary>
		/// Set by the show overloads before render runs; only RIVIVAL lets the movie button appear.
		/// </summary>
		FROM_TYPE from_type;
		/**************************


		  			life cycle


		 **************************/
		void Awake() {
			// Routes purchase results to onPurchaseResponse for the lifetime of this object.
			NotificationCenter.DefaultCenter.AddObserver(this, "onPurchaseResponse");

			wrapper = transform.GetChild(0);
			wrapper.gameObject.SetActive(false);

			// Read before any tween moves the window, so it holds the layout position.
			originalMenuPos = window.GetComponent<RectTransform>().localPosition;

			_movieButton	= window.Find("Movie").gameObject.transform;
			_adsButton	= window.Find("RemoveAds").gameObject.transform;

			_tierButton3	= window.Find("Tier3").gameObject.transform;
			_tierButton5	= window.Find("Tier5").gameObject.transform;
			_tierButton10	= window.Find("Tier10").gameObject.transform;
			_tierButton18	= window.Find("Tier18").gameObject.transform;

			// The index order here is what render and onClickButton rely on.
			buttonList = new List<Transform>();
			buttonList.Add(_movieButton);
			buttonList.Add(_adsButton);
			buttonList.Add(_tierButton3);
			buttonList.Add(_tierButton5);
			buttonList.Add(_tierButton10);
			buttonList.Add(_tierButton18);

			// The Restore label is looked up only on iOS, and render writes to it only on iOS.
			if (GameUtil.isIOS()) {
				_restoreText = window.Find("Restore").transform.Find("Text").transform.GetComponent<Text>();
			}
		}


		/**************************


		  		render


		 **************************/
		void render() {
			// Slot cursor into buttonList, advanced once for the movie slot and once per product.
			int index = 0;
			string itemText  = string.Empty;

			//動画
			buttonList[index].gameObject.SetActive(false);

			// The movie button, hidden above, is turned back on only when an ad can play, the
			// window was opened from revival and ADLogic allows a reward now.
			if (Tack.SingletonMonoBehaviour<ObroLin.ADService>.Instance.canPlayMovie()) {
				if (from_type == FROM_TYPE.RIVIVAL) {
					bool canAd = ADLogic.canAdMovieReward();

					int point = FindObjectOfType<PointModel>().getPoint();
					// Same reward formula as _movieComplete, so the label matches the gems granted
					// as long as the point total is unchanged.
					int gain = ADLogic.makePoint(point);

					buttonList[index].gameObject.SetActive(true);

					string str = "+" + gain.ToString() + " Gems";
					itemText = StringManager.Instance.get("WATCH_REWARD_VIDEO_BUTTON", str);

					buttonList[index].Find("ItemText").GetComponent<Text>().text = itemText;
					// A movie offer has no caption or price, so old text is cleared.
					buttonList[index].Find("CaptionText").GetComponent<Text>().text = string.Empty;
					buttonList[index].Find("PriceText").GetComponent<Text>().text = string.Empty;

					if (canAd == false) {
						buttonList[index].gameObject.SetActive(false);					
					}
				}
			}
			// Product slots start at 1, after the movie slot.
			index += 1;

			//android error...
			if (GameUtil.isNetworkOnline() == false) {
				// Offline, product buttons keep whatever text an earlier render left on them.
				return;
			}

			// Each product is matched to a button by its position in this list, not by its id;
			// only ad removal also gets id-specific text.
			List<Product> list = FindObjectOfType<PurchaseManager>().getList();

			//ads
			bool is_removed = FindObjectOfType<PurchaseFeatureModel>().isRemoveAd();

			foreach (Product product in list) {
				// An unavailable product leaves its button text as it was, but index still
				// advances below so later products keep their slots.
				if (product.availableToPurchase) {
					switch (product.definition.id) {
						case "app.flow.favo.purchase.ads":
							itemText = StringManager.Instance.get("WORD_REMOVEADS");

							buttonList[index].Find("ItemText").GetComponent<Text>().text = itemText;

							// Once ads are removed the button is disabled and captioned as already
							// owned; onClickButton refuses that tap as well.
							if (is_removed == false) {
								buttonList[index].Find("CaptionText").GetComponent<Text>().text = StringManager.Instance.get("PURCHASE_REMOVEADS_TEXT01");
								buttonList[index].GetComponent<Button>().interactable = true;
							}
							else {
								buttonList[index].Find("CaptionText").GetComponent<Text>().text = StringManager.Instance.get("DIALOG_PURCHASE_ENOUGH_HAVE");
								buttonList[index].GetComponent<Button>().interactable = false;
							}
							break;

						default:
							string title = product.metadata.localizedTitle;
							// On Android the button shows the store description instead of the
							// title.
							if (GameUtil.isAndroid()) {
								title = product.metadata.localizedDescription;
							}

							buttonList[index].Find("ItemText").GetComponent<Text>().text = title;
							break;
					}

					// Every available product, ad removal included, shows the store's localized
					// price string.
					buttonList[index].Find("PriceText").GetComponent<Text>().text = product.metadata.localizedPriceString;
				}

				index += 1;
			}

			if (GameUtil.isIOS()) {
				_restoreText.text = StringManager.Instance.get("MENU_RESTORE");
			}
		}




		/// <summary>
		/// Shared by both show overloads. Position and rotation tweens are joined so they run
		/// together for base_duration, and the rotation tween's completion clears is_moving. render
		/// runs right away, so the buttons are filled while the window is still moving in.
		/// </summary>
		void _show() {
			if (is_moving) {
				return;
			}
			is_moving = true;

			wrapper.gameObject.SetActive(true);

			var seq = DOTween.Sequence();
			seq.Append(
				window.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), base_duration).SetEase(Ease.OutBack)
			);
			seq.Join(
				window.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), base_duration).SetEase(Ease.OutBack)
				.OnComplete( () => {
					is_moving = false;
				} )
			);

			render();

			// Pauses game state until close calls stop(false).
			GameStateManager.i.stop(true);
		}

		public void show(FROM_TYPE from_type) {
			this.from_type = from_type;
			_show();
		}
		/// <summary>
		/// Opening without a source resets from_type to NORMAL, so a RIVIVAL value from an earlier
		/// opening does not carry over.
		/// </summary>
		public void show() {
			from_type = FROM_TYPE.NORMAL;
			_show();
		}

		/// <summary>
		/// Slides the window back to originalMenuPos while rotating it to 270 degrees; the wrapper
		/// is hidden only when the tween ends.
		/// </summary>
		public void close() {
			if (is_moving) {
				return;
			}

			is_moving = true;

			var seq = DOTween.Sequence();
			seq.Append(
				window.GetComponent<RectTransform>().DOAnchorPos(this.originalMenuPos, base_duration).SetEase(Ease.InBack)
			);
			seq.Join(
				window.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 270), base_duration).SetEase(Ease.InBack)
				.OnComplete( () => {
					wrapper.gameObject.SetActive(false);

					is_moving = false;
				} )
			);

			// Game state resumes at once, not when the tween ends.
			GameStateManager.i.stop(false);
		}

		/// <summary>
		/// Dispatches on the tapped object's name and then closes the window, except a RemoveAds
		/// tap when ads are already removed, which returns before close. List indexes follow
		/// render's pairing: list[0] is ad removal, list[1] to list[4] are the four tiers.
		/// </summary>
		public void onClickButton(GameObject button) {
			List<Product> list = FindObjectOfType<PurchaseManager>().getList();

			switch (button.name) {
				case "Movie":
					_movie();
					break;

				case "RemoveAds":
					if (FindObjectOfType<PurchaseFeatureModel>().isRemoveAd()) {
						return;
					}
					FindObjectOfType<PurchaseManager>().purchase(list[0]);
					NotificationCenter.DefaultCenter.PostNotification(this, "onClosePurchase");
					break;

				case "Tier3":
					// If PointModel.canPurchase returns false for this amount no purchase starts,
					// but the window still closes below.
					if (FindObjectOfType<PointModel>().canPurchase(5000)) {
						FindObjectOfType<PurchaseManager>().purchase(list[1]);
					}
					break;

				case "Tier5":
					if (FindObjectOfType<PointModel>().canPurchase(10000)) {
						FindObjectOfType<PurchaseManager>().purchase(list[2]);
					}
					break;

				case "Tier10":
					if (FindObjectOfType<PointModel>().canPurchase(25000)) {
						FindObjectOfType<PurchaseManager>().purchase(list[3]);
					}
					break;

				case "Tier18":
					if (FindObjectOfType<PointModel>().canPurchase(50000)) {
						FindObjectOfType<PurchaseManager>().purchase(list[4]);
					}
					break;

				case "Restore":
					_restore();
					break;

				case "CloseButton":
					NotificationCenter.DefaultCenter.PostNotification(this, "onClosePurchase");
					break;
			}

			// close does nothing while a tween runs, so a tap during the open animation leaves the
			// window open.
			close();
		}

		void _restore() {
			FindObjectOfType<PurchaseManager>().restore();
		}

		/**************************


		  		ダイアログ


		 **************************/
		void onPurchaseResponse (NotificationCenter.Notification n) {
			// The casts assume the payload holds "response", "id" and "point" entries of these
			// types.
			PurchaseManager.RESPONSE res = (PurchaseManager.RESPONSE)n.data["response"];

			string id_ = (string)n.data["id"];
			int point_ = (int)n.data["point"];

			// A response value not listed here falls through the switch with no action.
			switch (res) {
				case PurchaseManager.RESPONSE.PURCHASE_SUCCEED_NONCONSUMABLE:
					_suceedPurchaseNonConsumable(id_);
					break;

				case PurchaseManager.RESPONSE.PURCHASE_SUCCEED_CONSUMABLE:
					_suceedPurchaseConsumable(id_, point_);
					break;

				case PurchaseManager.RESPONSE.PURCHASE_INIT_FAILED:
				case PurchaseManager.RESPONSE.PURCHASE_EXEC_FAILED:
				case PurchaseManager.RESPONSE.PURCHASE_CANCELED:
				case PurchaseManager.RESPONSE.RESTORE_SUCCEED:
				case PurchaseManager.RESPONSE.RESTORE_FAILED:
					_otherPurchaseDialog(res);
					break;
			}
		}
		/// <summary>
		/// Only the ad-removal product gets a thank-you dialog; any other non-consumable id shows
		/// nothing. The dialog has one button and its callback takes no action.
		/// </summary>
		void _suceedPurchaseNonConsumable(string id) {
			switch (id) {
				case "app.flow.favo.purchase.ads":
					DialogManager.Param param = DialogManager.createParam();
					param.title = "Thanks!";
					param.message = StringManager.Instance.get("DIALOG_PURCHASE_REMOVEADS", StringManager.Instance.get("WORD_REMOVEADS"));
					param.buttonTypes = new DialogManager.BUTTON_TYPE[1];
					param.callback = (DialogManager.BUTTON_TYPE type) => {
						switch (type) {
							case DialogManager.BUTTON_TYPE.OK:
								break;
						}
					};

					FindObjectOfType<DialogManager>().add(param);

					break;
			}
		}

		/// <summary>
		/// Starts from PURCHASE_BASIC, so an unlisted id keeps the basic gift, while the three
		/// larger tiers switch to PURCHASE_SPECIAL. star_value is the point amount from the
		/// response.
		/// </summary>
		void _suceedPurchaseConsumable(string id, int star_value) {
			UIGiftCanvas.Param param = new UIGiftCanvas.Param();
			param.star_value = star_value;
			param.type = UIGiftCanvas.GIFT_TYPE.PURCHASE_BASIC;

			switch (id) {
				case "app.flow.favo.purchase.3":
					param.type = UIGiftCanvas.GIFT_TYPE.PURCHASE_BASIC;
					break;
				case "app.flow.favo.purchase.5":
					param.type = UIGiftCanvas.GIFT_TYPE.PURCHASE_SPECIAL;
					break;
				case "app.flow.favo.purchase.10":
					param.type = UIGiftCanvas.GIFT_TYPE.PURCHASE_SPECIAL;
					break;
				case "app.flow.favo.purchase.18":
					param.type = UIGiftCanvas.GIFT_TYPE.PURCHASE_SPECIAL;
					break;			
			}
			FindObjectOfType<UIGiftCanvas>().show(param);
		}

		/// <summary>
		/// Maps a failure, cancel or restore result to a title and localized message; init and exec
		/// failures share one message and differ only in the suffix in parentheses.
		/// </summary>
		void _otherPurchaseDialog(PurchaseManager.RESPONSE res) {
			string title = string.Empty;
			string message = string.Empty;

			switch (res) {
				case PurchaseManager.RESPONSE.PURCHASE_INIT_FAILED:
					title = "Error";
					message = StringManager.Instance.get("DIALOG_PURCHASE_FAILED") + " (init failed)";
					break;
				
				case PurchaseManager.RESPONSE.PURCHASE_EXEC_FAILED:
					title = "Error";
					message = StringManager.Instance.get("DIALOG_PURCHASE_FAILED") + " (exec failed)";
					break;

				case PurchaseManager.RESPONSE.PURCHASE_CANCELED:
					title = "Info";
					message = StringManager.Instance.get("DIALOG_PURCHASE_CANCELED");
					break;

				case PurchaseManager.RESPONSE.RESTORE_SUCCEED:
					title = "Info";
					message = StringManager.Instance.get("DIALOG_SUCCEED_RESTORE");
					break;

				case PurchaseManager.RESPONSE.RESTORE_FAILED:
					title = "Error";
					message = StringManager.Instance.get("DIALOG_RESTORE_FAILED");
					break;
			}

			DialogManager.Param param = DialogManager.createParam();
			param.title = title;
			param.message = message;

			param.buttonTypes = new DialogManager.BUTTON_TYPE[1];

			FindObjectOfType<DialogManager>().add(param);
			// Pressing OK posts onClosePurchase to other observers.
			param.callback = (DialogManager.BUTTON_TYPE btype) => {
				if (btype == DialogManager.BUTTON_TYPE.OK) {
					NotificationCenter.DefaultCenter.PostNotification(this, "onClosePurchase");
				}
			};
		}

		/**************************


		  		move


		 **************************/
		void _movie() {
			// Being offline and an ad that cannot play both lead to the offline dialog.
			if (GameUtil.isNetworkOnline() == false) {
				DialogManager.showNetworkOfflineDialog();
				return;	
			}

			if (!Tack.SingletonMonoBehaviour<ObroLin.ADService>.Instance.canPlayMovie()) {
				DialogManager.showNetworkOfflineDialog();
				return;
			}

			// The ad service reports the result through this callback; false posts onClosePurchase
			// and grants nothing.
			Tack.SingletonMonoBehaviour<ObroLin.ADService>.Instance.playMovie((bool res) => {
				if (res) {
					_movieComplete();
				}
				else {
					NotificationCenter.DefaultCenter.PostNotification(this, "onClosePurchase");
				}
			});
		}

		/// <summary>
		/// The gain is computed from the point total before it is added, matching the figure render
		/// showed, and the gift canvas displays that same gain.
		/// </summary>
		void _movieComplete() {
			int point = FindObjectOfType<PointModel>().getPoint();
			int gain = ADLogic.makePoint(point);
			FindObjectOfType<PointModel>().attachPoint(gain, true);

			ADLogic.updateLastMovie();

			UIGiftCanvas.Param param = new UIGiftCanvas.Param();
			param.star_value = gain;
			param.type = UIGiftCanvas.GIFT_TYPE.MOVIE;
			FindObjectOfType<UIGiftCanvas>().show(param);
		}
	}
}
