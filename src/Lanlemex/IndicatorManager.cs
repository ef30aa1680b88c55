/*
 * Shows and hides a loading cover made of a fading image and a panel that blocks the screen. Start
 * finds both objects by their scene paths, so they must exist by then; start fades the image in
 * and shows the panel, and stop fades it out over one second and hides the panel. A static flag
 * records whether loading is on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lanlemex
{
    public class IndicatorManager : ManagerBase<IndicatorManager>
    {
        private Image loading;
        private Transform panel;
        private void Start()
        {
            loading = GameObject.Find("Canvases/CoverCanvas/Loading").transform.GetComponent<Image>();
            // A zero-length fade makes the image transparent at once, so it is hidden before the
            // first start.
            loading.DOFade(0.0f, 0);
            panel = GameObject.Find("Canvases/CoverCanvas/CoverPanel").transform;
            panel.gameObject.SetActive(false);
        }



        /// <summary>
        /// Passing false shows only the blocking panel and leaves the image as it is.
        /// </summary>
        public void start(bool is_indicator_visible = true)
        {
            if (is_indicator_visible)
            {
                // A fade-out from a stop within the last second would outlast this fade-in.
                loading.DOKill();
                loading.DOFade(1.0f, 0.3f);
            }
            panel.gameObject.SetActive(true);
            is_loading = true;
        }
        public void stop()
        {
            loading.DOFade(0.0f, 1.0f);
            panel.gameObject.SetActive(false);
            is_loading = false;
        }
        /// <summary>
        /// Static, so other code can check the loading state without the manager instance.
        /// </summary>
        public static bool is_loading = false;
    }
}
