/*
 * Wraps Unity IAP for one non-consumable ad removal product and four consumable gem packs. Awake
 * registers every item under the same product id on both stores and starts initialization. The
 * store then calls OnInitialized or OnInitializeFailed, and later ProcessPurchase or
 * OnPurchaseFailed for each purchase. purchase shows a busy indicator that those callbacks stop.
 * Results are posted as an onPurchaseResponse notification whose Hashtable carries the response
 * code, product id and granted points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Lanlemex.UIModule;

namespace Lanlemex
{
	public class PurchaseManager : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Local description of one store product. value is the gem count a consumable grants and
		/// stays 0 for the ad removal item.
		/// </summary>
		public class Item
		{
			public string id;
			public string name;
			public ProductType productType;
			public int value;

			public void init(string _id, string _name, ProductType _productType, int _value = 0)
			{
				this.id = _id;
				this.name = _name;
				this.productType = _productType;
				this.value = _value;
			}
		}

		///  課金結果
		public enum RESPONSE
		{
			/// <summary>
			/// These codes travel as the response entry of onPurchaseResponse, and observers
			/// compare against these values.
			/// </summary>
			PURCHASE_SUCCEED_CONSUMABLE = 0,
			PURCHASE_SUCCEED_NONCONSUMABLE = 1,
			PURCHASE_INIT_FAILED = 2,
			PURCHASE_EXEC_FAILED = 3,
			PURCHASE_CANCELED = 4,
			RESTORE_SUCCEED = 5,
			RESTORE_FAILED = 6,
		}

		public const string ITEM_ID_REMOVE_ADS = "app.flow.favo.purchase.ads";
		public const string ITEM_ID_POINT_3 = "app.flow.favo.purchase.3";
		public const string ITEM_ID_POINT_5 = "app.flow.favo.purchase.5";
		public const string ITEM_ID_POINT_10 = "app.flow.favo.purchase.10";
		public const string ITEM_ID_POINT_18 = "app.flow.favo.purchase.18";

		private const string LICENSE_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		private IStoreController controller;			// The Unity Purchasing system.
		/// <summary>
		/// Set in OnInitialized and used only by restore on Apple platforms.
		/// </summary>
		private IAppleExtensions apple_extentions;
		private IExtensionProvider extensions;		// The store-specific Purchasing subsystems.
		private ConfigurationBuilder builder;		//  Product, Store設定用		

		private Item itemAds = new Item();
		private Item itemPoint3 = new Item();
		private Item itemPoint5 = new Item();
		private Item itemPoint10 = new Item();
		private Item itemPoint18 = new Item();
		/// <summary>
		/// Filled once by _initItems and read by _setBuilderProducts, so the call order in Awake
		/// matters.
		/// </summary>
		private List<Item> itemList = new List<Item>();

		//  MARK:Unityイベント
		void Awake()
		{
			builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey(PurchaseManager.LICENSE_KEY);

			// Items get their ids here, before _setBuilderProducts reads them.
			_initItems();
			_setBuilderProducts();

			// 課金システム初期化			
			UnityPurchasing.Initialize(this, builder);
		}

		private void _initItems()
		{
			itemAds.init(ITEM_ID_REMOVE_ADS, "Remove Ads", ProductType.NonConsumable);
			itemPoint3.init(PurchaseManager.ITEM_ID_POINT_3, "5,000 Gems", ProductType.Consumable, 5000);
			itemPoint5.init(ITEM_ID_POINT_5, "10,000 Gems", ProductType.Consumable, 10000);
			itemPoint10.init(ITEM_ID_POINT_10, "25,000 Gems", ProductType.Consumable, 25000);
			itemPoint18.init(ITEM_ID_POINT_18, "50,000 Gems", ProductType.Consumable, 50000);

			itemList.Add(itemAds);
			itemList.Add(itemPoint3);
			itemList.Add(itemPoint5);
			itemList.Add(itemPoint10);
			itemList.Add(itemPoint18);
		}

		private void _setBuilderProducts()
		{
			foreach (var item in itemList)
			{
				// Each product uses its own id as the store-specific id on both Google Play and
				// the App Store.
				this.builder.AddProduct(item.id, item.productType, new IDs()
				{
					{ item.id, GooglePlay.Name, AppleAppStore.Name }
				});
			}
		}

		/// <summary>
		/// Returns only the products the store reports as purchasable. controller is set in
		/// OnInitialized, so this must not be called before initialization finishes.
		/// </summary>
		public List<Product> getList()
		{
			var res = new List<Product>();
			foreach (var product in controller.products.all)
			{
				if (product.availableToPurchase)
				{
					res.Add(product);
				}
			}
			return res;
		}

		/// 購入開始.
		public void purchase(Product product)
		{
			// Init Check
			if (this._isInitialized() == false)
			{
				// Nothing is posted in this case, so the caller receives no onPurchaseResponse.
				return;
			}

			// Product exists && is purchaseable ?
			if (product != null && product.availableToPurchase == true)
			{
				// The indicator stays up until ProcessPurchase or OnPurchaseFailed calls
				// _commonPurchaseEnd. The store call runs 0.3 seconds after the indicator appears.
				ManagerBase<IndicatorManager>.i.start(true);
				Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(0.3f, () => {
					// Buy!!
					controller.InitiatePurchase(product);
				});
			}
			// not exist or not available to purchase
			else
			{
				// An invalid product only logs. No indicator is started and no response is posted.
				Debug.LogError("No Product");
			}
		}

		/// リストア
		public void restore()
		{
			// Init Check
			if (this._isInitialized() == false)
			{
				Debug.LogError("RestorePurchases FAIL. TICKER_PURCHASE_INIT_FAIL");

				this._notify(RESPONSE.PURCHASE_INIT_FAILED);

				return;
			}

			// Restore runs only on iOS and macOS players. Every other platform posts
			// RESTORE_FAILED at once.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				// The callback's bool picks RESTORE_SUCCEED or RESTORE_FAILED. Restored items
				// themselves arrive through ProcessPurchase.
				apple_extentions.RestoreTransactions((result) =>
				{
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

					if(result){
						this._notify(RESPONSE.RESTORE_SUCCEED);
					}else{
						this._notify(RESPONSE.RESTORE_FAILED);
					}
				});
			}
			// Other : Not supported.
			else
			{
				string message = "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform;
				Debug.LogError(message);
				this._notify(RESPONSE.RESTORE_FAILED);
			}
		}

		// 課金の初期化状態を返す.
		private bool _isInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return this.controller != null && this.extensions != null;
		}

		//  MARK:アプリ内課金イベント

		/// 初期化に成功したとき
		/// アカウントの各アイテムの状態を取得して、ローカルのデータに反映する.
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			//  Preserve
			this.controller = controller;
			// Both references must be stored for _isInitialized to report true.
			this.extensions = extensions;
			this.apple_extentions = extensions.GetExtension<IAppleExtensions>();

			Debug.Log("IAP OnInitialized Done");

			// Receipt-based ad removal is applied only on Android. Other platforms stop here.
			if (!GameUtil.isAndroid()){
				return;
			}

			foreach (var product in controller.products.all)
			{
				// Any product that holds a receipt turns ad removal on. Once ad removal is already
				// on, the method returns at the first receipt it finds.
				if (product.hasReceipt)
				{
					if (FindObjectOfType<PurchaseFeatureModel>().isRemoveAd())
					{
						return;
					}
					else
					{
						//  AdReceiptがあったら、RemoveAdをONにする
						//  -> 過去にRemoveAdを買ってたユーザーに、強制リストアが発生する.
						//  -> 強制リストアはタイミング的にこのタイミングでしか拾えない.
						FindObjectOfType<PurchaseFeatureModel>().setRemoveAd();
					}
				}
			}
		}

		/// 初期化に失敗したとき
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogError("IAP:初期化に失敗しました");
			Debug.LogError(error);
			_notify(RESPONSE.PURCHASE_INIT_FAILED);
		}

		/// 購入に成功したとき
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			// The indicator is stopped first, so it clears for every product, including
			// unrecognized ones.
			_commonPurchaseEnd();
			UIGiftCanvas.Param param = new UIGiftCanvas.Param();
			
			int point = 0;
			Debug.Log("IAP:ProcessPurchase" + e.purchasedProduct.definition.id);

			// Ids are matched by ordinal comparison against the ids set in _initItems. A point
			// pack adds its value and reports that amount, so itemPoint5 adds 10000 points.
			if (string.Equals(e.purchasedProduct.definition.id, itemAds.id, StringComparison.Ordinal))
			{
				//  Remove Ad
				FindObjectOfType<PurchaseFeatureModel>().setRemoveAd(itemAds.id);
				_notify(RESPONSE.PURCHASE_SUCCEED_NONCONSUMABLE, itemAds.id);
			}
			else if (string.Equals(e.purchasedProduct.definition.id, itemPoint3.id, StringComparison.Ordinal))
			{
				//  3
				point = itemPoint3.value;
				FindObjectOfType<PointModel>().attachPurchasedPoint(point, itemPoint3.id);
				_notify(RESPONSE.PURCHASE_SUCCEED_CONSUMABLE, itemPoint3.id, point);
			}
			else if (string.Equals(e.purchasedProduct.definition.id, itemPoint5.id, StringComparison.Ordinal))
			{
				//  5
				point = itemPoint5.value;
				FindObjectOfType<PointModel>().attachPurchasedPoint(point, itemPoint5.id);
				_notify(RESPONSE.PURCHASE_SUCCEED_CONSUMABLE, itemPoint5.id, point);
			}
			else if (string.Equals(e.purchasedProduct.definition.id, itemPoint10.id, StringComparison.Ordinal))
			{
				//  10
				point = itemPoint10.value;
				FindObjectOfType<PointModel>().attachPurchasedPoint(point, itemPoint10.id);
				_notify(RESPONSE.PURCHASE_SUCCEED_CONSUMABLE, itemPoint10.id, point);
			}
			else if (string.Equals(e.purchasedProduct.definition.id, itemPoint18.id, StringComparison.Ordinal))
			{
				//  18
				point = itemPoint18.value;
				FindObjectOfType<PointModel>().attachPurchasedPoint(point, itemPoint18.id);
				_notify(RESPONSE.PURCHASE_SUCCEED_CONSUMABLE, itemPoint18.id, point);
			}
			else
			{
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", e.purchasedProduct.definition.id));
				_notify(RESPONSE.PURCHASE_EXEC_FAILED);
				// Pending leaves the transaction open, so the store delivers it again later
				// instead of finishing it with nothing granted.
				return PurchaseProcessingResult.Pending;
			}

			// Complete tells the store the purchase was granted and can be finished.
			return PurchaseProcessingResult.Complete;
		}

		/// 購入に失敗したとき
		public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
		{
			_commonPurchaseEnd();

			/// ログを出力
			Debug.LogError(item);
			Debug.LogError(r);

			// reason check
			switch (r)
			{
				// Normal.
				case PurchaseFailureReason.UserCancelled:
					// Only UserCancelled maps to PURCHASE_CANCELED. Every other reason becomes
					// PURCHASE_EXEC_FAILED.
					_notify(RESPONSE.PURCHASE_CANCELED);
					break;

				// Abnormal, and troubleshooting case
				default:
					_notify(RESPONSE.PURCHASE_EXEC_FAILED);
					break;
			}

			Debug.LogError(string.Concat("IAP: purchase fail reason:", r));
		}
		private void _commonPurchaseEnd(){
			ManagerBase<IndicatorManager>.i.stop();
		}
		/// <summary>
		/// Posts onPurchaseResponse with a Hashtable keyed response, id and point. Failures leave
		/// id empty and point at 0.
		/// </summary>
		private void _notify(RESPONSE res, string id = "", int point = 0)
		{
			Hashtable notifiParam = new Hashtable();
			notifiParam.Add("response", res);
			notifiParam.Add("id", id);
			notifiParam.Add("point", point);
			NotificationCenter.DefaultCenter.PostNotification(
				this, 
				"onPurchaseResponse", 
				notifiParam
			);
		}
	}
}
