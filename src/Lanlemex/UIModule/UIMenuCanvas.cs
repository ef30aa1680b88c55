/*
 * Controls the pause menu. show pauses the game by wrapping the current state in a StopState,
 * animates the menu container in and fills the best-score and rank labels. close restores the
 * saved state and animates the container back out before hiding it. The is_moving flag makes show
 * and close ignore calls while either animation runs, and the buttons open ranking or config,
 * close the menu, or ask before restarting.
 */
using Tack;
using Tack.Scripting;
using UnityEngine;
using UnityEngine.UI;
using ShortcutExtension = DG.Tweening.ShortcutExtensions;
using DG.Tweening;
using Lanlemex.GameModule;
using System.Linq;

namespace Lanlemex.UIModule
{
	/// <summary>
	/// UIMenuCanvasのコントローラ。
	/// </summary>
	public class UIMenuCanvas : MonoBehaviour
	{
		/// <summary>
		/// This is the first child of this object, toggled to show or hide the whole menu.
		/// </summary>
		private Transform wrapper = null;
		private Transform container = null;
		///  x ボタンのTransform
		public Transform closeButton;
		/// ランク表示用Text
		public Text rankLabel;
		/// ベストスコア表示用Text
		public Text bestScoreLabel; 
		///設定メニューのアイコン
		public Transform configIcon;
		///リトライのアイコンのTransform
		public Transform retryIcon;

		/// <summary>
		/// The container position captured in Awake; close slides the container back to it.
		/// </summary>
		private Vector3 originalMenuPos;
		/// <summary>
		/// True from the start of an open or close animation until its rotation tween completes.
		/// </summary>
		private bool is_moving = false;
		/// <summary>
		/// メニュー開いた時アイテムアニメーション用　速度
		/// </summary>
		private float base_duration = 0.5f;

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			wrapper = this.transform.GetChild(0);
			wrapper.gameObject.SetActive (false);
			bestScoreLabel.color = Pallete.LEAF_GREEN;
			rankLabel.color = Pallete.WATER_BLUE;
			container = this.transform.Find("Wrapper/MenuContainer");
			originalMenuPos = container.GetComponent<RectTransform>().localPosition;
		}

		/// <summary>
		/// メニューが押された時の処理
		/// </summary>
		public void show()
		{
			if (is_moving) {
				return;
			}
			// The current state is kept in StopState.prevState so that close can switch back to
			// it.
			IGameState prevState = GameStateManager.i.state;
			StopState stopState = new StopState();
			stopState.prevState = prevState;
			GameStateManager.i.changeState(stopState);
			is_moving = true;
			wrapper.gameObject.SetActive(true);
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(container.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 0f), base_duration, false).SetEase(Ease.OutBack));
			// is_moving is cleared when the rotation completes; the rotation has the same
			// 0.5-second duration as the move.
			mySequence.Join(container.GetComponent<RectTransform>().DORotate(new Vector3(0f, 0f, 0f),base_duration, RotateMode.Fast).SetEase(Ease.OutBack).OnComplete(() => {
				is_moving = false;
			}));
			render();
		}

		/// <summary>
		/// ボタンが押された時の処理
		/// </summary>
		/// <param name="button">Button.</param>
		public void onClickButton(GameObject button) 
		{
			switch (button.name) {
			case "Ranking":
				FindObjectOfType<GameManager>().ranking();
				break;
			case "Config":
				configIcon.DORotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
				FindObjectOfType<UIConfigCanvas>().show();
				break;
			case "Retry":
				retryIcon.DORotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutBack).OnComplete(() => {
					// close restores the game state first, and the confirmation dialog appears 0.3
					// seconds later. Only OK restarts; Cancel leaves the game running in the
					// restored state.
					close();
					///一定時間アニメーションしてから発生させる
					SingletonMonoBehaviour<GameUtil>.Instance.wait(0.3f, () => {
						DialogManager.Param param = DialogManager.createParam();
						param.title = "Info";
						param.message = StringManager.Instance.get ("DIALOG_PLAY_STOP_TITLE");
						param.buttonTypes = new DialogManager.BUTTON_TYPE[] { 
							DialogManager.BUTTON_TYPE.OK,
							DialogManager.BUTTON_TYPE.CANCEL 
						};
						param.cancel_index = DialogManager.CANCEL_INDEX;
						param.callback = (DialogManager.BUTTON_TYPE type) => {
							if (type == DialogManager.BUTTON_TYPE.OK) {
								FindObjectOfType<GameManager>().restart ();
							}
						};
						FindObjectOfType<DialogManager>().add(param);
					});

				});
				break;
			case "CloseButton":
				closeButton.DOShakeScale(0.2f, 1, 10, 90f).OnComplete(() => {
					close();
				});
				break;
			default:
				
				break;
			}
		}

		/// <summary>
		/// 画面の上タブに表示されるベストスコアを表示するメソッド
		/// </summary>
		private void render()
		{
			/// 利用するデータは、ユーザーのベストスコア情報
			int player_id = PlayerLogic.getPlayerId();
			int bestScore = DatabaseManager.i.userData.best_score;
			string rank = ScoreLogic.getRank(bestScore);
			// Long rank strings get a smaller font: seven or more characters use size 25, and
			// shorter ones use 35.
			if (rank.Length >= 7) {
				rankLabel.fontSize = 25;
			} else {
				rankLabel.fontSize = 35;
			}
			bestScoreLabel.text = bestScore.ToString();
			rankLabel.text = rank;
		}
		/// <summary>
		/// メニューを閉じる処理
		/// </summary>
		private void close()
		{
			// A close request made during the opening animation is ignored, so the menu stays
			// open.
			if (is_moving) {
				return;
			}
			//ポーズ解除
			if (GameStateManager.i.state is StopState) {
				var state = (StopState)GameStateManager.i.state;
				GameStateManager.i.changeState(state.prevState);
			}

			is_moving = true;
			float del = 0.5f;
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(container.GetComponent<RectTransform>().DOAnchorPos(originalMenuPos, base_duration, false).SetEase(Ease.InBack));
			// The container rotates to 270 degrees while sliding back. The wrapper is hidden and
			// is_moving cleared when the rotation finishes.
			mySequence.Join(container.GetComponent<RectTransform>().DORotate(new Vector3(0f, 0f, 270f), base_duration, RotateMode.Fast).SetEase(Ease.InBack).OnComplete(() => {
				wrapper.gameObject.SetActive(false);
				is_moving = false;
			}));
		}

		public void backSpinConfigIcon()
		{
			// Spins the config icon a full turn forward, the opposite direction to the -360 spin
			// when Config is pressed.
			configIcon.DORotate(new Vector3(0f, 0f, 360), 0.7f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
		}

	}
}
