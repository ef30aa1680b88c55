/*
 * Shows a one-shot combo multiplier label that pops in, floats to its end position, then fades out
 * and destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lanlemex.UIModule
{
    public class UIComboRenderer : MonoBehaviour {

        public Text label;

        public void render(int combo)
        {
            float add = 2.5f;
            int size = 150;
            // A combo of exactly 3 gets a bigger label (200 instead of 150), a higher end position
            // (3.0 instead of 2.5) and a trailing "!". For example, if getMulti returns 4, the
            // label reads ×4!.
            if(combo == 3)
            {
                add = 3.0f;
                size = 200;
            }
            label.fontSize = size;
            int multi = HarvestLogic.getMulti(combo);
            label.text = "×" + multi;
            if(combo == 3)
            {
                label.text += "!";
            }

            // Starts almost invisible in size, springs up to full size and its end position, then
            // shrinks, fades out and destroys itself.
            label.transform.DOScale(0.01f, 0);
            label.transform.DOScale(1.0f, 0.7f).SetEase(Ease.OutBack);
            label.DOFade(1.0f, 0.05f);
            label.rectTransform.DOAnchorPosY(add, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                label.transform.DOScale(0f, 0.3f);
                label.DOFade(0.0f, 0.3f).OnComplete(()=>
                {
                    Destroy(gameObject);
                });
            });
        }
    }
}
