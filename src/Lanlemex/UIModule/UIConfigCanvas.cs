/*
 * Slides a settings panel in and out and handles its buttons. Awake hides the panel wrapper and
 * records its starting position. show animates the panel to the center with no rotation. close
 * spins the menu icon back, animates the panel to the stored position at 270 degrees and then
 * hides it. The is_moving flag blocks a new show or close until the running animation finishes.
 * Sound and vibration toggles are stored through SaveWrapper.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lanlemex.UIModule
{
    public class UIConfigCanvas : MonoBehaviour
    {
        float base_duration = 0.7f;

        Transform wrapper;
        bool is_moving;
        Vector3 originalMenuPos;

        public Transform closeButton;
        public Image soundIcon;
        public Image vibrationIcon;
        public Transform languageRow;
        public Transform CreditRow;

        void Awake()
        {
            // The panel is the first child of this object, and its initial position is the target
            // that close returns to.
            wrapper = transform.GetChild(0);
            wrapper.gameObject.SetActive(false);
            originalMenuPos = wrapper.GetComponent<RectTransform>().localPosition;
        }

        void render()
        {
            // Icons are chosen from the saved flags, so they match the stored settings each time
            // show runs.
            soundIcon.sprite = SpriteFinder.getSprite(SaveWrapper.getBool(KeyDefine.SOUND_ON) ? "Image/UI/sound_on" : "Image/UI/sound_off");
            vibrationIcon.sprite = SpriteFinder.getSprite(SaveWrapper.getBool(KeyDefine.VIBRATION_ON) ? "Image/UI/vibration_on" : "Image/UI/vibration_off");
        }

        public void show()
        {

            if (is_moving)
            {
                return;
            }

            is_moving = true;
            wrapper.gameObject.SetActive(true);

            var seq = DOTween.Sequence();
            // Position and rotation run together over 0.7 seconds, and the flag clears when the
            // rotation tween completes.
            seq.Append(wrapper.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), base_duration).SetEase(Ease.OutBack));
            seq.Join(wrapper.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), base_duration).SetEase(Ease.OutBack).OnComplete(()=>
            {
                is_moving = false;
            }));
            render();
        }

        void close()
        {
            if (is_moving)
            {
                return;
            }

            is_moving = true;
            FindObjectOfType<UIMenuCanvas>().backSpinConfigIcon();

            var seq = DOTween.Sequence();
            // Closing runs faster, taking 0.7 - 0.4 = 0.3 seconds, with an InBack ease.
            seq.Append(wrapper.GetComponent<RectTransform>().DOAnchorPos(originalMenuPos,base_duration-0.4f).SetEase(Ease.InBack));
            seq.Join(wrapper.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 270), base_duration-0.4f).SetEase(Ease.InBack).OnComplete(()=>
            {
                wrapper.gameObject.SetActive(false);
                is_moving = false;
            }));
        }

        /// <summary>
        /// Buttons are told apart by their GameObject name, so renaming one in the scene means its
        /// case no longer matches.
        /// </summary>
        public void onClickButton(GameObject button)
        {
            Debug.Log(button.name);
            switch (button.name)
            {
                case "CloseButton":
                    // close starts only after the 0.2 second shake, so the shake plays on the
                    // button first.
                    closeButton.DOShakeScale(0.2f, 1f, 10, 90, true).OnComplete(()=> {
                        close();
                    });
                    break;
                case "MailButton":
                    string subject = StringManager.Instance.get("WORD_CLAIM");
                    SendMail.Instance.claim(subject);
                    break;
                // ShareButton falls through and does the same as ReviewButton.
                case "ShareButton":
                case "ReviewButton":
                    ManagerBase<ReviewManager>.i.RequestReview();
                    break;
                case "Sound":
                    soundClick();
                    break;
                case "Vibration":
                    vibrationClick();
                    break;
                case "Tutorial":
                    Application.OpenURL(Define.SITE_URL);
                    break;
                case "Language":
                    languageClick();
                    break;
                case "Credit":
                    creditClick();
                    break;
                case "ToS":
                    Application.OpenURL(Define.TOS_URL);
                    break;
                case "Privacy":
                    Application.OpenURL(Define.PRIVACY_URL);
                    break;
            }
        }

        void languageClick()
        {
            FindObjectOfType<UIConfigDetailCanvas>().showLanguage();
        }

        void creditClick()
        {
            FindObjectOfType<UIConfigDetailCanvas>().showCredit();
        }

        /// <summary>
        /// Toggles the saved sound flag and its icon; the sound_on sound plays only when sound is
        /// being turned on.
        /// </summary>
        void soundClick()
        {
            if(SaveWrapper.getBool(KeyDefine.SOUND_ON))
            {
                soundIcon.sprite = SpriteFinder.getSprite("Image/UI/sound_off");
                SaveWrapper.setBool(KeyDefine.SOUND_ON, false);
            }else{
                soundIcon.sprite = SpriteFinder.getSprite("Image/UI/sound_on");
                SaveWrapper.setBool(KeyDefine.SOUND_ON, true);
                ManagerBase<SoundManager>.i.play("sound_on");
            }
        }

        /// <summary>
        /// Same toggle for vibration, giving one impact when vibration is switched on.
        /// </summary>
        void vibrationClick()
        {
            if(SaveWrapper.getBool(KeyDefine.VIBRATION_ON))
            {
                vibrationIcon.sprite = SpriteFinder.getSprite("Image/UI/vibration_off");
                SaveWrapper.setBool(KeyDefine.VIBRATION_ON, false);
            }else{
                vibrationIcon.sprite = SpriteFinder.getSprite("Image/UI/vibration_on");
                SaveWrapper.setBool(KeyDefine.VIBRATION_ON, true);
                VibrationWrapper.impact(1);
            }
        }
    }
}
