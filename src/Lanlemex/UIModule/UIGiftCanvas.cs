/*
 * Drives a gift dialog. show and showBonusGift both swing the window into place over base_duration
 * and pause the game through GameStateManager, and close swings it back to the position recorded
 * in Awake, resumes the game and posts onCloseGift. In the regular path the entry tween's
 * completion calls _showGiftBox, which scales in the box and starts three looping wiggle
 * sequences. A click on the object named "Gift" runs _giftOpen, whose fly-apart animation calls
 * back after one second to hide the box, show the point counter counting to the star value and
 * post onChangePointModel. init runs from Awake and after every close, putting every box part back
 * to its starting scale, fade and position so the next show starts from the same state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Tack;

using Lanlemex.GameModule;

namespace Lanlemex.UIModule {
	public class UIGiftCanvas : MonoBehaviour {

        /// <summary>
        /// Input to show and showBonusGift. star_value must be positive or both methods log an
        /// error and return; type only picks the title text in show.
        /// </summary>
        public class Param {
            public int star_value;
            public GIFT_TYPE type;
        }

		/// <summary>
		/// Each value maps to a title in show's switch: NONE and MOVIE share "Gift!", and both
		/// PURCHASE values share "Thanks!".
		/// </summary>
		public enum GIFT_TYPE {
            NONE
			, FREE
			, MOVIE
            , PURCHASE_BASIC
            , PURCHASE_SPECIAL
		}

		[SerializeField] Transform wrapper;
		[SerializeField] public Transform window;
		[SerializeField] public Text titleLabel;
		[SerializeField] public Transform closeButton;

		/// <summary>
		/// Set while a show or close tween runs; show and close return at once while it is set, so
		/// a second call during the animation does nothing. showBonusGift neither checks nor sets
		/// it.
		/// </summary>
		bool is_moving;
		/// <summary>
		/// Local position of the window captured in Awake, before any tween moves it; close
		/// animates the window back to this value.
		/// </summary>
		Vector3 originalMenuPos;

        // ギフト
        [SerializeField] public Transform gift;
        [SerializeField] public Transform giftRibon;
        [SerializeField] public Transform giftTop;
        [SerializeField] public Transform giftUnder;
        [SerializeField] public Transform giftTouch;
        [SerializeField] public Button giftButton;

        [SerializeField] public Transform pointContainer;
        [SerializeField] public Text pointLabel;
        [SerializeField] public Image pointIcon;
        [SerializeField] public ShowCountCycle _pointCountCycle;

        [SerializeField] public Transform bottomSpacerForGift;
        [SerializeField] public Transform collectButton;
        [SerializeField] public Transform rewardCollectButton;

        /// <summary>
        /// Looping wiggle sequences created by _showGiftBox, paused once the box opens and killed
        /// by init; they hold no sequence until _showGiftBox first runs.
        /// </summary>
        Sequence _giftRibbonSeq;
        Sequence _giftTopSeq;
        Sequence _giftUnderSeq;

        Param param;

        /// <summary>
        /// Length in seconds of the window's enter and exit tweens.
        /// </summary>
        const float base_duration = 0.5f;


        /// <summary>
        /// Starting positions of the box parts, read in Awake before any animation, so init can put
        /// the parts back after _giftOpenAnimation moves them off.
        /// </summary>
        Vector2 _giftTopOriginalPos;
        Vector2 _giftUnderOriginalPos;
        Vector2 _giftRibbonOriginalPos;



        void Awake () {

			// The first child is the root that is hidden and shown; whatever was serialized into
			// wrapper is replaced here.
			wrapper = transform.GetChild (0);
			wrapper.gameObject.SetActive (false);
			originalMenuPos = window.GetComponent<RectTransform> ().localPosition;

			pointIcon.color = Pallete.HONEY_ORANGE_DARK;
			pointLabel.color = Pallete.HONEY_ORANGE_DARK;

			_giftTopOriginalPos = giftTop.GetComponent<RectTransform> ().localPosition;
			_giftUnderOriginalPos = giftUnder.GetComponent<RectTransform> ().localPosition;
			_giftRibbonOriginalPos = giftRibon.GetComponent<RectTransform> ().localPosition;


			// init must come after the position captures above, since it moves the parts to those
			// saved values.
			init ();
		}




		/// <summary>
		/// Resets the point label text to 0 before each dialog is shown.
		/// </summary>
		void render () {
			pointLabel.text = 0.ToString ();
		}

		// ボーナスギフト
		public void showBonusGift (Param p) {

			if (p.star_value <= 0) {
				Debug.LogError ("例外発生");
				return;
			}

			wrapper.gameObject.SetActive (true);
			render ();
			this.param = p;

			// The bonus path skips the box entirely: it hides the box and its spacer, shows the
			// point container at once and offers both collect buttons.
			gift.gameObject.SetActive (false);
			bottomSpacerForGift.gameObject.SetActive (false);


			pointContainer.gameObject.SetActive (true);
			closeButton.gameObject.SetActive (false);

			collectButton.gameObject.SetActive (true);
			rewardCollectButton.gameObject.SetActive (true);

			// The window slides to the anchored origin while rotating to zero; when the rotation
			// finishes, the sound plays and both the confetti and the counter use the star value,
			// e.g. star_value 5 gives confettiParticle(5) and GetNext(5).
			var seq = DOTween.Sequence ()
				.Append ( window.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (0, 0), base_duration).SetEase (Ease.OutBack) )
				.Join ( window.GetComponent<RectTransform> ().DORotate (new Vector3 (0, 0, 0), base_duration).SetEase (Ease.OutBack) 
				.OnComplete (()=>{
					ManagerBase<SoundManager>.i.play ("get_gem_dialog");

                    int star_value = _getStarCount();
                    ManagerBase<ParticleManager>.i.confettiParticle(star_value);
                    titleLabel.text = "You Got!";

                    _pointCountCycle.GetNext(star_value);

                })
			);

			// Pauses the game while the dialog is up; close passes false to resume it.
			ManagerBase<GameStateManager>.i.stop (true);
		}


		public void show (Param p) {
            if (p.star_value <= 0) {
                Debug.LogError ("例外発生");
                return;
            }

			// The guard sits after the value check, so an invalid Param never sets is_moving.
			if (is_moving) return;
			is_moving = true;

			this.param = p;

			wrapper.gameObject.SetActive (true);


			closeButton.gameObject.SetActive (false);

			collectButton.gameObject.SetActive (false);
			rewardCollectButton.gameObject.SetActive (false);


			var seq = DOTween.Sequence ()
				.Append ( window.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (0, 0), base_duration).SetEase (Ease.OutBack) )
				.Join ( window.GetComponent<RectTransform> ().DORotate (new Vector3 (0, 0, 0), base_duration).SetEase (Ease.OutBack) 
				.OnComplete (()=>{
					ManagerBase<SoundManager>.i.play ("gift_appear");
					// is_moving clears when the entry tween completes, just before the box starts
					// to appear.
					is_moving = false;

					_showGiftBox ();
			}));

			switch (p.type) {
			case GIFT_TYPE.FREE:
				titleLabel.text = "Free Gift!";
				break;
			case GIFT_TYPE.NONE:
			case GIFT_TYPE.MOVIE:
				titleLabel.text = "Gift!";
				break;
            case GIFT_TYPE.PURCHASE_BASIC:
			case GIFT_TYPE.PURCHASE_SPECIAL:
				titleLabel.text = "Thanks!";
				break;
			}

			render ();
			ManagerBase<GameStateManager>.i.stop (true);
		}


		public void close () {
			if (is_moving) return;
			is_moving = true;

			// The window moves back to originalMenuPos while rotating to 270 degrees; on
			// completion the root is hidden and init resets the box. The game resumes and
			// onCloseGift is posted right away, not when the tween ends.
			var seq = DOTween.Sequence ()
				.Append ( window.GetComponent<RectTransform> ().DOAnchorPos (originalMenuPos, base_duration).SetEase (Ease.InBack) )
				.Join ( window.GetComponent<RectTransform> ().DORotate (new Vector3 (0, 0, 270), base_duration).SetEase (Ease.InBack) 
					.OnComplete (()=>{
						wrapper.gameObject.SetActive (false);
						is_moving = false;
                        init ();
				}) );
				
            ManagerBase<GameStateManager>.i.stop(false);

            NotificationCenter.DefaultCenter.PostNotification (this, "onCloseGift");
        }


      
        /// <summary>
        /// Dispatches on the clicked GameObject's name, so the names in the scene must match these
        /// strings; any other name does nothing.
        /// </summary>
        public void onClickButton (GameObject button) {
            switch (button.name) {
            case "Gift":
                _giftOpen();
                break;
            case "OKButton":
                // OKButton and CollectButton both call changeNotify on PointModel before closing;
                // CollectButton also plays a sound.
                FindObjectOfType<PointModel>().changeNotify();
                close();
                break;
            case "CollectButton":
                ManagerBase<SoundManager>.i.play("get_gem_single");
                FindObjectOfType<PointModel>().changeNotify();
                close();
                break;
            case "RewardCollectButton":
                // Being offline and having no movie ready both show the same offline dialog and
                // leave the window open.
                if (! GameUtil.isNetworkOnline()) {
                    DialogManager.showNetworkOfflineDialog();
                    return;
                }
                if (!Tack.SingletonMonoBehaviour<ObroLin.ADService>.Instance.canPlayMovie()) {
                    DialogManager.showNetworkOfflineDialog();
                    return;
                }
                
                // The callback receives whether the movie succeeded. Only true adds star_value
                // points through attachPoint, shows confetti and posts onChangePointModel; in both
                // cases the window then closes.
                Tack.SingletonMonoBehaviour<ObroLin.ADService>.Instance.playMovie((bool res) => {
                    if (res)
                    {
                        int starValue = _getStarCount();
                        FindObjectOfType<PointModel>().attachPoint(starValue);
                        ManagerBase<ParticleManager>.i.confettiParticle(starValue);
                        NotificationCenter.DefaultCenter.PostNotification(this, "onChangePointModel");

                        ManagerBase<SoundManager>.i.play("get_gem_double");
                        close();
                    }
                    else
                    {
                        close();
                    }
                });
                break;
            }
        }
        







        void init () {

            _pointCountCycle.GetNext(0);


            // ギフトボックスの事前処理
            gift.DOScale(new Vector3(0, 0, 0), 0.0f);
            // Zero-duration tweens act as immediate sets: the box shrinks to scale 0 so
            // _showGiftBox can grow it, the parts become fully opaque and the touch hint
            // transparent.
            gift.GetComponent<Image>().DOFade(1, 0);
            giftTop.GetComponent<Image>().DOFade(1, 0);
            giftUnder.GetComponent<Image>().DOFade(1, 0);
            giftRibon.GetComponent<Image>().DOFade(1, 0);
            giftTouch.GetComponent<Image>().DOFade(0, 0);

            gift.gameObject.SetActive(true);
            bottomSpacerForGift.gameObject.SetActive(true);

            pointContainer.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(false);

            // ギフトアニメーションの初期化
            _giftRibbonSeq.Kill();
            _giftTopSeq.Kill();
            _giftUnderSeq.Kill();

            // Positions return to the values saved in Awake, undoing the moves in
            // _giftOpenAnimation; giftTop's scale also returns to 1 after growing to 1.3.
            gift.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0);
            giftTop.GetComponent<RectTransform>().DOAnchorPos(_giftTopOriginalPos, 0.0f);
            giftUnder.GetComponent<RectTransform>().DOAnchorPos(_giftUnderOriginalPos, 0.0f);
            giftRibon.GetComponent<RectTransform>().DOAnchorPos(_giftRibbonOriginalPos, 0.0f);

            giftTop.GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 0.0f);

            // The box stays untappable until the scale-in in _showGiftBox finishes.
            giftButton.interactable = false;
        }

        
        void _showGiftBox () {

            // ギフトボックスのアニメーション
            gift.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                giftButton.interactable = true;
            });

            // The box's own image goes transparent at once, leaving the top, bottom and ribbon
            // visible; the touch hint pulses without end until _giftOpenAnimation kills it.
            gift.GetComponent<Image>().DOFade(0, 0);
            giftTouch.GetComponent<Image>().DOFade(1, 0.5f).SetEase(Ease.OutBack).SetLoops(-1, LoopType.Yoyo);

            // Each wiggle step rotates 1 degree over 0.1 s and yoyos back, so one cycle of two
            // steps takes 0.4 s. The top and bottom also move to local Y 3 and back, and the top
            // turns the opposite way from the ribbon and bottom.
            float rotateMax = 1;
            float duration = 0.1f;

            // GiftRibon
            _giftRibbonSeq = DOTween.Sequence();
            _giftRibbonSeq.Append(giftRibon.DORotate(new Vector3(0, 0, rotateMax), duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftRibbonSeq.Append(giftRibon.DORotate(new Vector3(0, 0, rotateMax * -1), duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftRibbonSeq.SetLoops(-1, LoopType.Restart);

            // giftTop
            _giftTopSeq = DOTween.Sequence();
            _giftTopSeq.Append(giftTop.DORotate(new Vector3(0, 0, rotateMax * -1), duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftTopSeq.Join(giftTop.DOLocalMoveY(3, duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftTopSeq.Append(giftTop.DORotate(new Vector3(0, 0, rotateMax), duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftTopSeq.Join(giftTop.DOLocalMoveY(3, duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftTopSeq.SetLoops(-1, LoopType.Restart);

            //giftUnder
            _giftUnderSeq = DOTween.Sequence();
            _giftUnderSeq.Append(giftUnder.DORotate(new Vector3(0, 0, rotateMax), duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftUnderSeq.Join(giftUnder.DOLocalMoveY(3, duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftUnderSeq.Append(giftUnder.DORotate(new Vector3(0, 0, rotateMax * -1), duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftUnderSeq.Join(giftUnder.DOLocalMoveY(3, duration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
            _giftUnderSeq.SetLoops(-1, LoopType.Restart);
        }
    
        /// <summary>
        /// giftButton is disabled first so a second tap can't start the animation again during its
        /// one second.
        /// </summary>
        void _giftOpen () {

            FindObjectOfType<PointModel> ().changeNotify ();

            giftButton.interactable = false;
            ManagerBase<SoundManager>.i.gift("splash");
            
            _giftOpenAnimation(() => {
                ManagerBase<SoundManager>.i.gift("confetti");

                // The wiggle sequences are only paused here; init kills them after close.
                _giftRibbonSeq.Pause();
                _giftTopSeq.Pause();
                _giftUnderSeq.Pause();
                
                gift.gameObject.SetActive(false);
                bottomSpacerForGift.gameObject.SetActive(false);

                pointContainer.gameObject.SetActive(true);
                closeButton.gameObject.SetActive(true);

                // パーティクル表示
                int star_value = _getStarCount();
                ManagerBase<ParticleManager>.i.confettiParticle(star_value);
                titleLabel.text = "You Got!";
                _pointCountCycle.GetNext(star_value);

                NotificationCenter.DefaultCenter.PostNotification (this, "onChangePointModel");
            });
        }


        /// <summary>
        /// Reads param, so it is only meaningful after show or showBonusGift has stored one.
        /// </summary>
        int _getStarCount () {
            return param.star_value;
        } 


        /// <summary>
        /// The top and ribbon fly up to anchored Y 1500 over 1 s while the top grows to 1.3. The
        /// bottom drops to -150 after a 0.1 s delay and fades from 0.3 s to 0.8 s. The callback
        /// runs from a one-second wait, not from any tween's completion.
        /// </summary>
        void _giftOpenAnimation (System.Action callback) {
            // DOKill stops the looping yoyo fade first; otherwise the loop would keep driving the
            // alpha against this fade-out.
            giftTouch.GetComponent<Image>().DOKill();
            giftTouch.GetComponent<Image>().DOFade(0, 0.3f);

            ManagerBase<ParticleManager>.i.splashParticle (_getStarCount ());

            giftTop.GetComponent<RectTransform>().DOAnchorPosY(1500, 1.00f).OnComplete(() => {
                giftTop.GetComponent<Image>().DOFade(0, 0f);
            });

            giftTop.GetComponent<RectTransform>().DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f);

            giftRibon.GetComponent<RectTransform>().DOAnchorPosY(1500, 1.00f);
            giftUnder.GetComponent<RectTransform>().DOAnchorPosY(-150, 1.00f).SetDelay(0.1f);

            giftUnder.GetComponent<Image>().DOFade(0, 0.5f).SetDelay(0.3f);

            Tack.SingletonMonoBehaviour <GameUtil>.Instance.wait (1.0f, () => {
                callback.Invoke();
            });
        }
	}
}
