/*
 * Shows the revival offer after a game over: a window tweens in, a gauge drains over MAX_TIME
 * seconds, and the player can spend gems to revive or let the offer lapse. Update counts down only
 * between countStart, called when the open tween ends, and countStop; when time runs out
 * isCountable calls cancel, which moves a game in RevivalState to GameOverState. Paying runs
 * execReward, which records the revival and asks GameManager to revive, while too few gems opens
 * UIPurchaseCanvas in revival mode instead.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Lanlemex.GameModule;

namespace Lanlemex.UIModule {
	public class UIRevivalRewardCanvas : MonoBehaviour {
		Transform wrapper;
		public Transform window;
		public Transform okButton;
		public Transform closeButton;
		public Image gauge;

		float base_duration = 0.5f;
		bool is_moving;
		Vector3 originalMenuPos;

		/// <summary>
		/// Set when the open tween completes and cleared by countStop, so the timer never runs
		/// during the slide-in.
		/// </summary>
		bool is_countable;
		const float MAX_TIME = 5.0f;
		/// <summary>
		/// Seconds left on the offer; renderGauge turns it into a fill, e.g. 2.5 of 5 seconds gives
		/// 0.5.
		/// </summary>
		float remain_time;


		/**************************


		  			life cycle


		 **************************/
		void Awake() {
			wrapper = transform.GetChild(0);
			wrapper.gameObject.SetActive(false);

			originalMenuPos = window.GetComponent<RectTransform>().localPosition;
		}


		void Update() {
			// isCountable() also fires cancel() once time runs out, so Update only counts down and redraws
			// the gauge.
			if (false == isCountable()) {
				return;
			}
			remain_time -= Time.deltaTime;
			renderGauge();
		}


		/**************************


		  			Execute


		 **************************/
		void init() {
			remain_time = MAX_TIME;
			renderGauge();
		}

		/// <summary>
		/// countStop comes first because close returns early while a tween runs, and the timer must
		/// stop either way.
		/// </summary>
		void execReward() {
			countStop();
			close();

			Debug.Log("動画リワード実行！！！");

			Tack.GoogleFirebase.AnalyticsWrapper.sendEvent(
				"REVIVAL",
				"COUNT",
				DatabaseManager.i.gameData.game_over_count
			);

			// Highest level in levelDataList; Enumerable.Max throws on an empty list.
			int lvMax = DatabaseManager.i.levelDataList.Max(a => a.level);

			DatabaseManager.i.userData.revival_count_free += 1;
			DatabaseManager.i.gameData.last_revival_level = lvMax;

			//ゲームオーバーから来て、かつ復活回数を超えていない
			if (GameStateManager.i.state is GameModule.RevivalState) {
				// Revival runs only while the game is in RevivalState; otherwise only the counters
				// change.
				FindObjectOfType<GameManager>().revivalExecute();
			}
		}

		/// <summary>
		/// Stops the timer, closes, sets game_over_count to 99 and ends the game if it is waiting
		/// in RevivalState.
		/// </summary>
		void cancel() {
			countStop();
			close();

			DatabaseManager.i.gameData.game_over_count = 99;

			//ゲームオーバーから来て、かつ復活回数を超えていない
			if (GameStateManager.i.state is GameModule.RevivalState) {
				GameStateManager.i.changeState(new GameModule.GameOverState());
			}
		}

		/**************************


		  				render


		 **************************/
		void render() {
			init();
		}

		void renderGauge () {
			gauge.fillAmount = remain_time / MAX_TIME;
		}
		/// <summary>
		/// Calling this has a side effect: once remain_time drops below zero it runs cancel, whose
		/// countStop clears is_countable so cancel fires only once.
		/// </summary>
		bool isCountable() {
			if (false == is_countable) {
				return false;
			}
			if (remain_time < 0) {
				cancel();
				return false;
			}
			return true;
		}
		void countStart() {
			is_countable = true;
		}
		void countStop() {
			is_countable = false;
		}

		/**************************


		  			show / close


		 **************************/
		public void show() {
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

					// Countdown starts only after the tween finishes, so the player gets the full
					// MAX_TIME with the window in place.
					countStart();
				} )
			);

			// render resets remain_time to MAX_TIME and fills the gauge before the window arrives.
			render();
			renderWindow();

			GameStateManager.i.stop(true);

			GameUtil.Instance.wait(0.15f, () => {
				SoundManager.i.play("revival_dialog");
			});
		}


		public void close() {
			if (is_moving) {
				return;
			}
			is_moving = true;

			// Stopping the timer here keeps the countdown from cancelling while the window slides
			// out.
			countStop();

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

			GameStateManager.i.stop(false);
		}

		/**************************


		  			ボタンイベント


		 **************************/
		public void onClickButton(GameObject button) {
			// A tap while the show or close tween runs is ignored, as close could not run then.
			if (is_moving) {
				return;
			}
			switch (button.name) {
				case "MovieRewardButton":
				case "OKButton":
					// The price depends on how many revivals were used; points are deducted only
					// when enough are held.
					int count   = RevivalLogic.getRevivalCountUsed();
					int gem = RevivalLogic.getRevivalGem(count);

					//ポイントを消費してリワード獲得
					if (FindObjectOfType<PointModel>().isEnoughPoint(gem)) {
						FindObjectOfType<PointModel>().detachPoint(gem);
						execReward();
					}
					else {

						//必要なぶんのリアルマネー
						openPurchaseWindow();
					}
					break;
				
				case "CloseButton":
					cancel();
					break;
			}
		}

		/// <summary>
		/// Offline, a dialog appears and this window stays open with its countdown still running;
		/// otherwise the purchase window opens in revival mode, where it can offer the reward
		/// video, and this one closes.
		/// </summary>
		void openPurchaseWindow() {
			if (GameUtil.isNetworkOnline() == false) {
				DialogManager.showNetworkOfflineDialog();
				return;	
			}
			FindObjectOfType<UIPurchaseCanvas>().show(UIPurchaseCanvas.FROM_TYPE.RIVIVAL);
			close();
		}

		void renderWindow() {
			Text title = window.Find("TitleLabel").GetComponent<Text>();
			Text message = window.Find("MessageText").GetComponent<Text>();
			Text priceLabel = okButton.Find("PriceLabel").GetComponent<Text>();
			Image okImageR = okButton.GetComponent<Image>();

			// Uses the same count as onClickButton for the price; the message adds one so the
			// attempt is shown 1-based, e.g. 0 used shows 1 of the maximum.
			int count = RevivalLogic.getRevivalCountUsed();
			int gem = RevivalLogic.getRevivalGem(count);
			priceLabel.text = gem.ToString();

			//count only
			count += 1;
			title.text = StringManager.Instance.get("DIALOG_RIVIVAL_TITLE");
			message.text = StringManager.Instance.get("DIALOG_RIVIVAL_MESSAGE01",
													  count.ToString(),
													  RevivalLogic.getRevivalCountMax().ToString()
			);

		}
	}
}
