/*
 * Drives the main in-game canvas, which holds the menu, retry, share and review buttons and the
 * result view shown at game over. showResultView blocks touches, waits, slides the view in and
 * fills the rank and score labels from the current player's data. It then runs
 * switchResultViewElements to reveal the labels and buttons one after another. Retry spins its
 * icon, grants any pending gift coins and calls closeResultView, which slides the view away,
 * resets its elements to hidden and restarts the game. Share waits briefly, takes a screenshot and
 * hands it to SocialConnector with a localized message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Tack.Scripting;
using Tack;
using System.Linq;
using SocialConnector;
using Lanlemex.GameModule;
using DG.Tweening;

namespace Lanlemex.UIModule
{
	public class UIMainCanvas : MonoBehaviour
	{
		///Windows Transform
		public Transform window;

		///Menu Button Transform
		public Transform menuButton;
		///Score Transform
		public Transform currentScore;
		///Energy gauge List
		public Transform harvestGaugeList; 
		///Purchase Button Transform
		public Transform purchaseContainer;

		///ResultViewのTransform
		public Transform resultView;
		///GameOverの文字のTransform
		public Text gameOverLabel;
		///ランキング情報を表示するコンテナのTransform
		public Transform rankContainer;
		///ボタンのコンテナのTransform
		public Transform buttonContainer;
		///著作権情報を表示するコンテナのTransform
		public Transform footContainer;
		///タイトルのラベル
		public Text titleLabel;
		///ランクのラベル
		public Text rankLabel;
		///スコアのラベル
		public Text scoreLabel;
		///ベストのラベル
		public Text bestLabel;
		///レビューを促すボタンのTransform
		public Transform reviewButton;
		///シェアボタンのTransform
		public Transform shareButton;
		///リトライボタンのTransform
		public Transform retryButton;
		///リトライのアイコンのTransform
		public Transform retryIcon;
		///レビューのアイコンのTransform
		public Transform reviewIcon;
		///シェアのアイコンのTransform
		public Transform shareIcon;
		///アプリタイトルのラベル
		public Text appTitleLabel;
		///バージョンのラベル
		public Text appInfoLabel;
		///表示中に誤タッチしないためのパネル
		public Transform dontTouchPanel;



		private void Awake()
		{
			// The touch blocker stays off until showResultView turns it on.
			dontTouchPanel.gameObject.SetActive (false);
			// Runs the hide branch so every result element starts faded and scaled to zero;
			// because that branch uses a zero duration, the tweens apply at once.
			StartCoroutine (switchResultViewElements (false));
		}

		private void Start()
		{
			appTitleLabel.text = StringManager.Instance.get ("APP_TITLE");
			// The footer text joins the bundle version with the runtime platform and the device's
			// system language.
			appInfoLabel.text = "Version: " + Define.BUNDLE_VERSION + ", OS : " + Application.platform + " " + Application.systemLanguage;
		}

		public void onClickButton(GameObject button)
		{
			Debug.Log (button.name);
			switch (button.name) {
			case "MenuButton":
				// The menu stays closed unless tutorialData.begginer is set.
				if (!DatabaseManager.i.tutorialData.begginer) {
					break;
				}
				// The menu opens only while the game is in an ActionableState, and only after the
				// 0.2-second shake finishes.
				if (GameStateManager.i.state is ActionableState) {
					menuButton.DOShakeScale (0.2f, 1, 10, 90f).OnComplete(() => {
						FindObjectOfType<UIMenuCanvas>().show();
					});
				}
				break;
			case "RetryButton":
				// The icon turns a full -360 degrees in 0.5 seconds, and the gift is granted and
				// the view closed only once that spin completes.
				retryIcon.DORotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutBack).OnComplete(() => {
					gift();
					closeResultView();
				});
				break;
			case "ShareButton":
				_share();
				break;
			case "ReviewButton":
				ReviewManager.i.RequestReview();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Grants a pending gift of coins stored in gameData.gift_coin. A value of zero or less
		/// means nothing is pending, so the method only logs it. Otherwise, for example with 30, it
		/// adds 30 points through PointModel and writes -1 back and saves, so the same gift is not
		/// granted again. It then shows the gift canvas with the FREE type and the amount.
		/// </summary>
		private void gift()
		{
			int star = DatabaseManager.i.gameData.gift_coin;
			if (star <= 0) {
				Debug.Log("Star Value: " + star);
				return;
			}
			FindObjectOfType<PointModel>().attachPoint(star, true);
			DatabaseManager.i.gameData.gift_coin = -1;
			DatabaseManager.i.saveForGame ();
			var param = new UIGiftCanvas.Param();
			param.star_value = star;
			param.type = UIGiftCanvas.GIFT_TYPE.FREE;
			FindObjectOfType<UIGiftCanvas>().showBonusGift(param);
		}

		/// <summary>
		/// Sharing runs only on a device; in the editor it logs and returns. The 0.2-second wait
		/// lets the buttons appear before the screenshot. The share text is built only after
		/// ScreenShot reports the saved image path, which is passed along with an empty URL.
		/// </summary>
		private void _share(bool is_gameover=false)
		{
			if (GameUtil.isEditor()) {
				Debug.Log ("Shareは、Android, iOSの実機のみに対応");
				return;
			}

			//ボタンが表示されるまでのウェイトタイム後にスクリーンショットを撮れるようにする
			SingletonMonoBehaviour<GameUtil>.Instance.wait(0.2f, () => {
				//  スクリーンショット
				ScreenShot.Instance.Take(
					(imagePath) => {
						var message = this._getShareText();
						SocialConnector.SocialConnector.Share(message, string.Empty, imagePath);
					});
			});

		}

		/// <summary>
		/// Builds the share message for the current player, and First throws if no entry in
		/// playerDataList matches the player id. The score part reads like "[Score] 120", a
		/// newline, then "[Rank] " and the rank. It is passed with the download line and a
		/// newline-prefixed hashtag as extra arguments to the SHARE_MESSAGE01 lookup.
		/// </summary>
		private string _getShareText()
		{
			int player_id = PlayerLogic.getPlayerId();
			var player_data = DatabaseManager.i.playerDataList.First(a => a.player_id == player_id);
			PermanentUserData user_data = DatabaseManager.i.userData;
			int score = player_data.score;
			string hashTag = "\n" + StringManager.Instance.get ("HASHTAG");
			string delimiter = "\n";
			string scoreStr = "[Score] " + score.ToString()
				+ delimiter + "[Rank] " + ScoreLogic.getRank(score);
			string urlStr = "\nDL:" + Define.SHARE_URL_TEXT + "\n";
			return StringManager.Instance.get ("SHARE_MESSAGE01", scoreStr, urlStr, hashTag);
		}

		/// <summary>
		/// 結果表示ビューを表示するメソッド
		/// </summary>
		public void showResultView()
		{
			// Blocks touches for the whole reveal so the buttons cannot be hit while they animate;
			// closeResultView turns it off again.
			dontTouchPanel.gameObject.SetActive(true);
			// Everything below runs after 0.75 seconds: the view slides over 0.4 seconds to the Y
			// given by AdjustManager while the labels are filled.
			SingletonMonoBehaviour<GameUtil>.Instance.wait (0.75f, () => {
				resultView.GetComponent<RectTransform>().DOAnchorPosY(AdjustManager.getResultViewY(),0.4f,false).SetEase(Ease.Linear);
				//---以下、結果表示ビュー表示メソッド
				int player_id = PlayerLogic.getPlayerId();
				// This is the same lookup as in the share text, so First throws here too if the
				// player is missing.
				var player_data = DatabaseManager.i.playerDataList.First(a => a.player_id == player_id);
				PermanentUserData user_data = DatabaseManager.i.userData;

				int score = player_data.score;
				int bestScore = user_data.best_score;
				rankLabel.text = ScoreLogic.getRank(score);
				scoreLabel.text = "Score: " + score;
				bestLabel.text = "Best: " + bestScore;
				// When the score reaches or passes the stored best, for example 120 against 120 or
				// 100, the best line shows the localized high-score message instead of the number.
				if (score >= bestScore) {
					bestLabel.text = StringManager.Instance.get("WORD_HIGHSCORE_UPDATED");
				}
				StartCoroutine(switchResultViewElements(true));
			});
		}

		/// <summary>
		/// 遅らせて表示・消去を制御
		/// </summary>
		/// <returns>The result view elements.</returns>
		/// <param name="is_show">If set to <c>true</c> is show.</param>
		private IEnumerator switchResultViewElements(bool is_show)
		{
			// Both branches share base_duration. The show branch reveals the elements in steps of
			// 0.5 seconds, while the hide branch sets the duration to zero so every tween and the
			// final wait finish immediately.
			float base_duration = 0.5f;
			float min_scale = 0;
			float max_scale = 1;
			Vector3 minScale = new Vector3(min_scale, min_scale, min_scale);
			Vector3 maxScale = new Vector3(max_scale, max_scale, max_scale);
			Ease backEase = Ease.OutBack;
			// Timeline from start: at 1.0s the game-over label fades out over 1s, at 1.5s the
			// title fades in, at 2.0s the rank bounces in, and at 2.5s the score and best fade in.
			// The review, retry and share buttons then appear 0.25 seconds apart, at 3.0, 3.25 and
			// 3.5s.
			if (is_show) {
				//徐々に見えるようにする演出
				yield return new WaitForSeconds(base_duration);
				yield return new WaitForSeconds(base_duration);
				gameOverLabel.DOFade(0f, base_duration * 2f);
				yield return new WaitForSeconds(base_duration);
				titleLabel.DOFade(1f, base_duration);
				yield return new WaitForSeconds(base_duration);
				rankLabel.transform.DOScale(maxScale, base_duration).SetEase(Ease.OutBounce);
				rankLabel.DOFade(1, base_duration).SetEase(Ease.OutBounce);
				yield return new WaitForSeconds(base_duration);
				scoreLabel.DOFade(1, base_duration);
				bestLabel.DOFade(1, base_duration);
				yield return new WaitForSeconds(base_duration);

				//戻るボタンや戻るボタン等の演出
				float button_duration = base_duration / 2f;
				CanvasFader.Begin(reviewButton.gameObject, false, button_duration);
				reviewButton.DOScale(maxScale, button_duration).SetEase(backEase);
				yield return new WaitForSeconds(button_duration);
				CanvasFader.Begin(retryButton.gameObject, false, button_duration);
				retryButton.DOScale(maxScale, button_duration).SetEase(backEase);
				yield return new WaitForSeconds(button_duration);
				CanvasFader.Begin(shareButton.gameObject, false, button_duration);
				shareButton.DOScale(maxScale, button_duration).SetEase(backEase);
			} else {
				//徐々に消すための演出
				base_duration = 0f;
				gameOverLabel.DOFade(1f, base_duration);
				titleLabel.DOFade(0f, base_duration);
				rankLabel.DOFade(0f, base_duration);
				scoreLabel.DOFade(0f, base_duration);
				bestLabel.DOFade(0f, base_duration);
				rankLabel.transform.DOScale(minScale,base_duration);
				CanvasFader.Begin(reviewButton.gameObject, true, base_duration);
				reviewButton.DOScale(minScale,base_duration);
				CanvasFader.Begin(retryButton.gameObject, true, base_duration);
				retryButton.DOScale(minScale,base_duration);
				CanvasFader.Begin(shareButton.gameObject, true, base_duration);
				shareButton.DOScale(minScale,base_duration);
			}
			// Adds a closing 0.5-second pause after the show branch and none after the hide
			// branch.
			yield return new WaitForSeconds(base_duration);
			yield return null;
		}



		public void closeResultView()
		{
			// Touches are allowed again right away, before the slide-out finishes.
			dontTouchPanel.gameObject.SetActive(false);
			// The view moves to Y -1000 in 0.5 seconds, and its elements are reset to hidden only
			// once it is off screen, so the reset is not seen.
			resultView.GetComponent<RectTransform>().DOAnchorPosY(-1000f,0.5f,false).SetEase(Ease.Linear).OnComplete(() => {
				StartCoroutine(switchResultViewElements(false));
			});
			// The restart is requested at once and runs alongside the slide-out animation.
			FindObjectOfType<GameManager>().restart ();
		}

	}
}
