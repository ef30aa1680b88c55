/*
 * Repositions and rescales the main UI once at start, choosing between a layout for vertically
 * long devices and one for other screens. Every change uses DOTween with zero duration, so each
 * one is an immediate jump rather than an animation. getResultViewY is static and returns the
 * result view Y position for the same two cases.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lanlemex.UIModule
{
    public class AdjustManager : MonoBehaviour
    {
        public Transform window;
        public Transform menuButton;
        public Transform currentScore;
        public Transform harvestGaugeList;
        public Transform purchaseContainer;
        public Transform resultView;

        public Transform rankContainer;
        public Transform buttonContainer;
        public Transform footContainer;

        public Text gameOverLabel;
        public Text rankLabel;
        public Text scoreLabel;
        public Text bestLabel;

        void Start()
        {
            adjustDisplay();
        }

        void adjustDisplay()
        {
            if (GameUtil.isVerticalLongDevice())
            {
                // Long devices only shift the window, gauge list and purchase container and resize
                // the purchase container; the other references keep their scene layout.
                window.GetComponent<RectTransform>().DOAnchorPosY(-65.0f, 0);
                harvestGaugeList.GetComponent<RectTransform>().DOAnchorPosY(-190.0f, 0);
                purchaseContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(0.0f, 120.0f);
                purchaseContainer.GetComponent<RectTransform>().DOAnchorPosY(125.0f, 0);
            }else{
                // Other screens move the window to 30, shrink the gauge list and several
                // containers to between 75 and 90 percent, and set the result view height to 300.
                window.GetComponent<RectTransform>().DOAnchorPosY(30, 0);
                harvestGaugeList.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0);
                purchaseContainer.GetComponent<RectTransform>().DOAnchorPosY(8.0f, 0);
                resultView.GetComponent<RectTransform>().sizeDelta = new Vector2(0.0f, 300.0f);

                float scale = 0.75f;
                rankContainer.GetComponent<RectTransform>().DOScale(new Vector3(scale, scale, scale), 0);
                scale = 0.85f;
                buttonContainer.GetComponent<RectTransform>().DOScale(new Vector3(scale, scale, scale), 0);
                footContainer.GetComponent<RectTransform>().DOScale(new Vector3(0.75f, 0.75f, 0.75f), 0);

                rankLabel.GetComponent<RectTransform>().DOAnchorPosY(85.0f, 0);
                buttonContainer.GetComponent<RectTransform>().DOAnchorPosY(20.0f, 0);
                footContainer.GetComponent<RectTransform>().DOAnchorPosY(5.0f, 0);
            }
        }
        /// <summary>
        /// Returns 275 on vertically long devices and 120 otherwise.
        /// </summary>
        public static float getResultViewY()
        {
            if (GameUtil.isVerticalLongDevice())
            {
                return 275.0f;
            }
            return 120.0f;
        }
    }
}
