/*
 * Shows a dialog with the stored gift_coin count. The window slides in and out with the same swing
 * tweens as the gift canvas, and is_moving guards both directions. Clicks are dispatched by button
 * name: GiftBox credits the coins and saves, and CloseButton closes the dialog and then restarts
 * the game.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanlemex.GameModule;
using Tack;
using DG.Tweening;

namespace Lanlemex.UIModule {
	public class UIGiftRewardCanvas : MonoBehaviour {

        private static System.Action ux;

		[SerializeField] Transform wrapper;
		[SerializeField] public Transform window;
		[SerializeField] public Text getCountLabel;
		[SerializeField] public Transform movieRewardButton;
		[SerializeField] public Transform closeButton;

		bool is_moving;
		Vector3 originalMenuPos;

		const float base_duration = 0.5f;

		void Awake () {
			wrapper = transform.GetChild (0);
			wrapper.gameObject.SetActive (false);
			originalMenuPos = window.GetComponent<RectTransform> ().localPosition;
		}


		void render () {
			// gift_coin is read only when show runs, so a later change is not shown until the next
			// show.
			getCountLabel.text = ManagerBase<DatabaseManager>.i.gameData.gift_coin.ToString();
		}


		public void show () {
            if (is_moving) return;
			is_moving = true;
			wrapper.gameObject.SetActive (true);

			var seq = DOTween.Sequence ()
				.Append ( window.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (0, 0), base_duration).SetEase (Ease.OutBack) )
				.Join ( window.GetComponent<RectTransform> ().DORotate (new Vector3 (0, 0, 0), base_duration).SetEase (Ease.OutBack) 
				.OnComplete (()=>{
					is_moving = false;
				}));

			render ();
		}


		// CLOSE 
		public void close () {
			// Unlike the gift canvas, this close posts no notification and doesn't touch the game
			// state.
			if (is_moving) return;

            Debug.Log("CLOSE");

			is_moving = true;

			var seq = DOTween.Sequence ()
				.Append ( window.GetComponent<RectTransform> ().DOAnchorPos (originalMenuPos, base_duration).SetEase (Ease.InBack) )
				.Join ( window.GetComponent<RectTransform> ().DORotate (new Vector3 (0, 0, 270), base_duration).SetEase (Ease.InBack) 
					.OnComplete (()=>{
						wrapper.gameObject.SetActive (false);
						is_moving = false;
					}) );
		}




        public void onClickButton (GameObject button) {
            Debug.Log (button.name);
            switch (button.name) {
            case "GiftBox":
                Debug.Log("GiftBox");
                receiveGift();
                break;
            case "MovieRewardButton":
                Debug.Log("Movie Reward");
                break;
            case "CloseButton":
                // Skipped while a tween runs: close would not run, and the restart must not either.
                if (is_moving) break;
                close ();

                // Restart waits base_duration, the length of the close tween, so the dialog finishes
                // leaving first.
                Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(base_duration, () => {
                    FindObjectOfType<GameManager>().restart();
                });
                break;
            }
        }


        /// <summary>
        /// Adds gift_coin to the points only when it is above zero, then stores -1 and saves, so a
        /// second GiftBox click credits nothing. For example, gift_coin 3 adds 3 points and leaves
        /// -1 stored.
        /// </summary>
        void receiveGift () {

            int gift_count = ManagerBase<DatabaseManager>.i.gameData.gift_coin;
            if (gift_count > 0) {
                FindObjectOfType<PointModel>().attachPoint(gift_count);
            }

            ManagerBase<DatabaseManager>.i.gameData.gift_coin = -1;
            ManagerBase<DatabaseManager>.i.saveForGame ();
        }
	}
}
