/*
 * Builds and drives the row of harvest gauges, one for each nature type from
 * UnitLogic.getNatureTypeList. init re-initialises gauges already in gaugeList, or else clones the
 * first child as a template for each type. It also records its own local position and that of the
 * sibling "Score" object, so hide and show can slide both up 500 units and back. Level-up calls go
 * to each gauge, and "onLevelup" is posted only when at least one gauge leveled.
 * "onHarvestAnimationEnd" refreshes every gauge and then posts "onChangePlayerData".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace Lanlemex.UIModule
{
    public class UIHarvestGaugeManager : MonoBehaviour
    {
        private Vector3 defaultPosition;
        private Vector3 defaultPositionScore;

        /// <summary>
        /// Gauges filled in from the inspector or created by init; while it is non-empty, init
        /// creates no new ones.
        /// </summary>
        public List<GameObject> gaugeList = new List<GameObject>();

        void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, "onHarvestAnimationEnd");
        }

        void Start()
        {
            this.init();
        }

        public void init()
        {

            if (gaugeList.Count > 0)
            {
                // 一旦、仕切り直す
                foreach (GameObject gauge in this.gaugeList)
                {
                    gauge.GetComponent<UIHarvestGauge>().init();
                }
            }

            // 新規刷新
            if (this.gaugeList.Count == 0)
            {
                // The template child is deactivated, so it stays hidden and is not counted as a
                // gauge; each clone is activated below.
                GameObject prefab = this._getPrefab();
                List<NatureType> natureTypeList = UnitLogic.getNatureTypeList();
                foreach (NatureType natureType in natureTypeList)
                {
                    GameObject instance = GameObject.Instantiate(prefab);
                    instance.SetActive(true);
                    // worldPositionStays false keeps the prefab's layout values relative to this
                    // parent.
                    instance.transform.SetParent(this.transform, false);
                    instance.GetComponent<UIHarvestGauge>().init(natureType);
                    this.gaugeList.Add(instance);
                }
            }

            this.defaultPosition = this.GetComponent<RectTransform>().localPosition;
            this.GetComponent<RectTransform>().localPosition = this.defaultPosition;
            // Needs a sibling named "Score" under the same parent; show and hide move it with this
            // row.
            this.defaultPositionScore = this.transform.parent.Find("Score").GetComponent<RectTransform>().localPosition;
        }

        /// <summary>
        /// レベルアップ可能なゲージがあるか
        /// </summary>
        public bool canLevelup()
        {
            // Stops at the first gauge that can level up.
            foreach (GameObject gauge in this.gaugeList)
            {
                if (gauge.GetComponent<UIHarvestGauge>().canLevelup())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// レベルアップ
        /// </summary>
        public void levelup()
        {
            // The sound plays on every call, before any gauge is checked.
            ManagerBase<SoundManager>.i.play("levelup");

            bool is_levelup = false;
            foreach (GameObject gauge in this.gaugeList)
            {
                // Each gauge is checked on its own, so several colors can level in one call, each
                // by one level.
                if (gauge.GetComponent<UIHarvestGauge>().canLevelup())
                {
                    is_levelup = true;
                    gauge.GetComponent<UIHarvestGauge>().levelup();
                }
            }
            if (is_levelup)
            {
                NotificationCenter.DefaultCenter.PostNotification(this, "onLevelup");
            }
        }

        /// <summary>
        /// レベルアップ強制 - 消費素材を消さずにレベルアップさせます
        /// </summary>
        public void levelupForce(List<GameObject> mostChainList)
        {
            List<NatureType> natureTypeList = UnitLogic.getNatureTypeList();
            // Defaults to a random nature type; a non-empty chain list overrides it with its first
            // hex's nature type, and only gauges of that type level.
            NatureType nextNatureType = natureTypeList[UnityEngine.Random.Range(0, natureTypeList.Count)];
            if (mostChainList.Count > 0)
            {
                nextNatureType = mostChainList.First().GetComponent<Hex>().getHexData().natureType;
            }
            foreach (GameObject gauge in this.gaugeList)
            {
                if (gauge.GetComponent<UIHarvestGauge>().targetNatureType == nextNatureType)
                {
                    gauge.GetComponent<UIHarvestGauge>().levelupForce();
                }
            }
        }

        /// <summary>
        /// 待機列を表示
        /// </summary>
        public void renderStanbyList()
        {
            // GetComponentsInChildren skips inactive objects by default, so the deactivated
            // template is excluded.
            UIHarvestGauge[] uiHarvestGaugeList = this.transform.GetComponentsInChildren<UIHarvestGauge>();
            foreach (UIHarvestGauge uiHarvestGauge in uiHarvestGaugeList)
            {
                uiHarvestGauge.renderStandbyList();
            }
        }

        /// <summary>
        /// 現れる
        /// </summary>
        public void show()
        {
            // Slides this row and Score back to their recorded heights over 1 s.
            this.transform.DOLocalMoveY(this.defaultPosition.y, 1);
            this.transform.parent.Find("Score").DOLocalMoveY(this.defaultPositionScore.y, 1);
        }
        /// <summary>
        /// 隠れる
        /// </summary>
        public void hide()
        {
            // Slides both 500 units above their recorded positions over 1 s.
            this.transform.DOLocalMoveY(this.defaultPosition.y + 500, 1);// 隠す
            this.transform.parent.Find("Score").DOLocalMoveY(this.defaultPositionScore.y + 500, 1);// 隠す
        }

        private void onHarvestAnimationEnd()
        {
            // render runs before renderGetCount so the gain is computed from freshly read counts.
            UIHarvestGauge[] uiHarvestGaugeList = this.transform.GetComponentsInChildren<UIHarvestGauge>();
            foreach (UIHarvestGauge uiHarvestGauge in uiHarvestGaugeList)
            {
                uiHarvestGauge.render();
                uiHarvestGauge.renderGetCount();
            }
            NotificationCenter.DefaultCenter.PostNotification(this, "onChangePlayerData");
        }

        /// <summary>
        /// prefabの取得
        /// </summary>
        private GameObject _getPrefab()
        {
            // Child 0 must be the gauge template; the same object is returned on every call.
            GameObject prefab = this.transform.GetChild(0).gameObject;
            prefab.SetActive(false);
            return prefab;
        }
    }
}
