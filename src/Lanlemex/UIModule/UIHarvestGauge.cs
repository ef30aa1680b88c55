/*
 * Shows one gauge for one nature type: how much of the matching material the player owns against
 * the amount the current development level needs. init finds the child UI elements, resolves the
 * material master and the develop master for the stored level, and reads the counts from the
 * database lists. render reads those counts again and refreshes the labels and the pulsing appeal
 * animation, while Update grows the bar toward have/need each frame. levelup spends the required
 * amount, raises the stored level, has the UnitManager create unit data for the next develop
 * master, and resets the bar. render, levelup and the other methods read fields that init fills,
 * so init has to run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lanlemex.UIModule
{
    public class UIHarvestGauge : MonoBehaviour
    {
        /// <summary>
        /// Selects the material master, the develop master and the level record this gauge reads;
        /// init(NatureType) overwrites it.
        /// </summary>
        public NatureType targetNatureType;
        public DevelopMaster developMaster;
        public MaterialMaster materialMaster;
        private Lanlemex.UnitModule.UnitManager unitManager;

        //ビルド部分
        private Image harvestIcon;
        private Image lineGauge;
        private Text levelLabel;
        private Text haveCountLabel;
        private Text getCountLabel;
        private ShowCountCycle haveCountCycle;
        /// <summary>
        /// Amount of this gauge's material the player owns, as last read by init, render or a
        /// level-up.
        /// </summary>
        private int have_count;
        /// <summary>
        /// Amount the current develop master requires; this is the denominator for the bar and the
        /// appeal percentage.
        /// </summary>
        private int need_count;
        /// <summary>
        /// have_count at the last renderGetCount call, so the difference is the gain shown as "+n".
        /// </summary>
        private int prev_count;
        /// <summary>
        /// Stays false until init, so Update does not touch lineGauge before it has been found.
        /// </summary>
        private bool is_updatable;
        /// <summary>
        /// Records whether _appeal_seq is running, so switchAppeal starts or kills it only when the
        /// state changes.
        /// </summary>
        private bool is_appealing = false;
        private Sequence _appeal_seq;
        /// <summary>
        /// Scene particle object for this gauge's color, located 0.3 s after init and played on
        /// levelup.
        /// </summary>
        private Transform confetti;
        private Sequence eatingSeq;

        void Awake()
        {
            this.unitManager = FindObjectOfType<Lanlemex.UnitModule.UnitManager>();

            // NotificationCenter calls the method of the same name, so spending materials
            // elsewhere re-renders this gauge.
            NotificationCenter.DefaultCenter.AddObserver(this, "onUseMaterials");
        }

        void Start()
        {
            this.render();
            this.renderStandbyList();
        }

        // レベルゲージの更新
        void Update()
        {
            // The float casts avoid integer division, which would give 0. The bar only grows
            // toward the target; level-ups set fillAmount directly. Example: have 30, need 100
            // gives a target of 0.3, reached from 0 in about 0.75 s.
            if (this.is_updatable && this.lineGauge.fillAmount < (float)this.have_count / (float)this.need_count)
            {
                // 40 × 0.01 gives 0.4 of a full bar per second, scaled by deltaTime so it does not
                // depend on frame rate. The last step can pass the target by up to one frame's
                // increment.
                this.lineGauge.fillAmount += 40 * Time.deltaTime * 0.01f;
            }
        }

        public void init()
        {
            // Re-initialises with the nature type already set, for gauges that already exist.
            this.init(this.targetNatureType);
        }
        public void init(NatureType natureType)
        {
            this.targetNatureType = natureType;
            // Children are found by name, so the prefab needs HarvestIcon, LineGauge, LevelLabel,
            // HaveCountLabel and GetCountLabel carrying these components.
            this.harvestIcon = transform.Find("HarvestIcon").GetComponent<Image>();
            this.lineGauge = transform.Find("LineGauge").GetComponent<Image>();
            this.levelLabel = transform.Find("LevelLabel").GetComponent<Text>();
            this.haveCountLabel = transform.Find("HaveCountLabel").GetComponent<Text>();
            // The HaveCountLabel object carries both a Text and a ShowCountCycle;
            // renderHaveCountLabel writes to the Text for zero and to the cycle otherwise.
            this.haveCountCycle = transform.Find("HaveCountLabel").GetComponent<ShowCountCycle>();
            this.getCountLabel = transform.Find("GetCountLabel").GetComponent<Text>();
            this.getCountLabel.text = string.Empty;
            this.is_updatable = true;
            string material_master_id = MaterialLogic.getMateriaMasterIdFromNatureType(targetNatureType);
            // First throws if no material master matches the id for this nature type.
            this.materialMaster = MasterManager.materialMasterList.First(a => a.material_master_id == material_master_id);


            this.harvestIcon.sprite = SpriteFinder.getSprite("Image/UI/" + this.materialMaster.sprite_filename);
            this.harvestIcon.sprite = SpriteFinder.getSprite("Image/Cover/Building/" + this.materialMaster.sprite_filename);

            this.haveCountLabel.color = UILogic.getNatureDarkColor(this.materialMaster);
            this.levelLabel.color = UILogic.getNatureColor(this.materialMaster);
            this.lineGauge.color = UILogic.getNatureColor(this.materialMaster);

            // getLevel creates a level-1 record when none exists, so the first init for a nature
            // type adds an entry to levelDataList.
            this.developMaster = DevelopLogic.getDevelopMasterFromLevel(targetNatureType, this.getLevel(), MasterManager.developMasterList);
            int player_id = PlayerLogic.getPlayerId();

            this.have_count = MaterialLogic.getMaterialPlayerData(player_id, ManagerBase<DatabaseManager>.i.materialPlayerDataList, this.materialMaster).amount;
            this.need_count = DevelopLogic.getRequireMaterialOne(this.developMaster).amount;
            // Starting prev_count at have_count means the first renderGetCount shows only material
            // gained after init.
            this.prev_count = this.have_count;
            // The bar starts empty and Update animates it up to have/need.
            this.lineGauge.fillAmount = 0;

            this.render();
            this.renderStandbyList();

            // After 0.3 s, the gauge's rect position is converted to a world point, and this
            // color's confetti system is moved there and tinted.
            Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(0.3f, () =>
            {
                RectTransform rect = this.transform.GetComponent<RectTransform>();
                Vector3 worldPoint = Vector3.one;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, rect.position, Camera.main, out worldPoint);
                Color partcicleColor = Pallete.GRAY;
                // Each of the three colors picks a scene object by name and a palette color; any
                // other type keeps gray and leaves confetti as it was.
                switch (this.transform.GetComponent<UIHarvestGauge>().targetNatureType)
                {
                    case NatureType.BLUE:
                        this.confetti = GameObject.Find("ConfettiBlastBlue").transform;
                        partcicleColor = Pallete.WATER_BLUE;
                        break;
                    case NatureType.RED:
                        this.confetti = GameObject.Find("ConfettiBlastRed").transform;
                        partcicleColor = Pallete.FIRE_RED;
                        break;
                    case NatureType.GREEN:
                        this.confetti = GameObject.Find("ConfettiBlastGreen").transform;
                        partcicleColor = Pallete.LEAF_GREEN;
                        break;
                    default:
                        break;
                }
                this.confetti.position = worldPoint;
                this.confetti.GetComponent<ParticleSystem>().startColor = partcicleColor;
            });
        }

        /// <summary>
        /// レベルを返します
        /// </summary>
        public int getLevel()
        {
            int player_id = PlayerLogic.getPlayerId();
            // Finds the record for the current player and this nature type.
            LevelData level_data = ManagerBase<DatabaseManager>.i.levelDataList.Where(a => a.player_id == player_id).Where(a => a.natureType == this.targetNatureType).FirstOrDefault();
            // A missing record is created at level 1 and stored, so getLevel also writes to the
            // database list.
            if (level_data == null)
            {
                level_data = new LevelData()
                {
                    player_id = player_id,
                    natureType = this.targetNatureType,
                    level = 1
                };
                ManagerBase<DatabaseManager>.i.levelDataList.Add(level_data);
            }
            return level_data.level;
        }

        /// <summary>
        /// レベルをあげる
        /// </summary>
        public void attachLevel()
        {
            int player_id = PlayerLogic.getPlayerId();
            // Expects the record to exist already; getLevel, called from init, creates it.
            LevelData level_data = ManagerBase<DatabaseManager>.i.levelDataList.Where(a => a.player_id == player_id).Where(a => a.natureType == this.targetNatureType).FirstOrDefault();
            level_data.level++;
        }

        /// <summary>
        /// レベルをあげる - 消費リソースを考慮しない
        /// </summary>
        public void levelupForce()
        {
            // レベルアップエフェクト
            ManagerBase<VisitorEffectManager>.i.gaugeLevelUp(this);

            // Unlike levelup(), no material is subtracted; the level is still raised below.
            MaterialAmount requireAmount = DevelopLogic.getRequireMaterialOne(this.developMaster);


            // リソースの減算
            MaterialMaster requireMaterialMaster = MaterialLogic.getMaterialMasterFromMaterialAmount(MasterManager.materialMasterList, requireAmount);
            int requirePlayerId = PlayerLogic.getPlayerId();
            MaterialPlayerData requireMaterialPlayerData = MaterialLogic.getMaterialPlayerData(requirePlayerId, ManagerBase<DatabaseManager>.i.materialPlayerDataList, requireMaterialMaster);

            // The level is raised before the next develop master is looked up, so nextLevel is the
            // new level.
            this.attachLevel();

            // 次の開発マスターとユニットデータ
            int nextLevel = this.getLevel();
            DevelopMaster nextDevelopMaster = DevelopLogic.getDevelopMasterFromLevel(this.targetNatureType, nextLevel, MasterManager.developMasterList);
            // Registers unit data for the develop master of the new level.
            FindObjectOfType<Lanlemex.UnitModule.UnitManager>().createUnitData(nextDevelopMaster);
            this.developMaster = nextDevelopMaster;

            //利用リソース量
            if (this.developMaster != null)
            {
                this.need_count = DevelopLogic.getRequireMaterialOne(nextDevelopMaster).amount;
            }

            //表示
            this.levelLabel.text = this.getLevel().ToString();
            this.have_count = MaterialLogic.getMaterialPlayerData(requirePlayerId, ManagerBase<DatabaseManager>.i.materialPlayerDataList, requireMaterialMaster).amount;
            // Sets the bar directly to the new level's ratio instead of animating it.
            this.lineGauge.fillAmount = (float)have_count / (float)this.developMaster.requireMaterialList[0].amount;
            this.render();
        }
        /// <summary>
        /// レベルをあげる
        /// </summary>
        public void levelup()
        {
            // レベルアップエフェクト
            ManagerBase<VisitorEffectManager>.i.gaugeLevelUp(this);

            // The requirement of the current (pre-level-up) develop master determines what is
            // spent.
            MaterialAmount requireAmount = DevelopLogic.getRequireMaterialOne(this.developMaster);


            // リソースの減算
            MaterialMaster requireMaterialMaster = MaterialLogic.getMaterialMasterFromMaterialAmount(MasterManager.materialMasterList, requireAmount);
            int requirePlayerId = PlayerLogic.getPlayerId();
            MaterialPlayerData requireMaterialPlayerData = MaterialLogic.getMaterialPlayerData(requirePlayerId, ManagerBase<DatabaseManager>.i.materialPlayerDataList, requireMaterialMaster);
            // Spends the requirement and clamps at 0, so the stored amount never goes negative.
            // Example: have 150, need 100 leaves 50.
            requireMaterialPlayerData.amount -= requireAmount.amount;
            requireMaterialPlayerData.amount = Mathf.Max(requireMaterialPlayerData.amount, 0);

            // レベルの状態を更新する

            this.attachLevel();

            // エフェクトの発光
            this.confetti.GetComponent<ParticleSystem>().Play();

            // 次の開発マスターとユニットデータ
            int nextLevel = this.getLevel();
            DevelopMaster nextDevelopMaster = DevelopLogic.getDevelopMasterFromLevel(this.targetNatureType, nextLevel, MasterManager.developMasterList);
            FindObjectOfType<Lanlemex.UnitModule.UnitManager>().createUnitData(nextDevelopMaster);
            this.developMaster = nextDevelopMaster;

            //利用リソース量
            if (this.developMaster != null)
            {
                this.need_count = DevelopLogic.getRequireMaterialOne(nextDevelopMaster).amount;
            }

            //表示
            this.levelLabel.text = this.getLevel().ToString();
            this.have_count = MaterialLogic.getMaterialPlayerData(requirePlayerId, ManagerBase<DatabaseManager>.i.materialPlayerDataList, requireMaterialMaster).amount;
            // Continuing the example: 50 left against a next requirement of 200 sets the bar to
            // 0.25.
            this.lineGauge.fillAmount = (float)have_count / (float)this.developMaster.requireMaterialList[0].amount;
            this.render();
        }

        /// <summary>
        /// レベルアップが可能どうか返す
        /// </summary>
        public bool canLevelup()
        {
            int player_id = PlayerLogic.getPlayerId();
            // Reads the owned amount from the database rather than the cached have_count, so the
            // answer holds even before render runs.
            MaterialMaster materialMaster = MasterManager.materialMasterList.First(a => a.material_master_id == MaterialLogic.getMateriaMasterIdFromNatureType(targetNatureType));
            int have_count = MaterialLogic.getMaterialPlayerData(player_id, ManagerBase<DatabaseManager>.i.materialPlayerDataList, materialMaster).amount;
            int need_count = DevelopLogic.getRequireMaterialOne(this.developMaster).amount;
            // Equal counts qualify: 100 owned against 100 needed returns true.
            if (have_count >= need_count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 表示の更新
        /// </summary>
        public void render()
        {
            int player_id = 1;
            MaterialMaster materialMaster = MasterManager.materialMasterList.First(a => a.material_master_id == MaterialLogic.getMateriaMasterIdFromNatureType(targetNatureType));
            this.have_count = MaterialLogic.getMaterialPlayerData(player_id, ManagerBase<DatabaseManager>.i.materialPlayerDataList, materialMaster).amount;
            this.need_count = DevelopLogic.getRequireMaterialOne(this.developMaster).amount;

            // The counts are refreshed first, so the label, level text and appeal state below all
            // use the new values.
            this.renderHaveCountLabel();
            this.levelLabel.text = this.getLevel().ToString();

            this.switchAppeal(this.isAppealable());
        }
        /// <summary>
        /// 取得リソースも表示しておきます
        /// </summary>
        public void renderGetCount()
        {
            // Gain since the previous call; prev 40 and have 55 show "+15". Zero or a drop, after
            // spending, shows nothing.
            int get_count = this.have_count - this.prev_count;
            this.getCountLabel.text = string.Empty;
            if(get_count > 0)
            {
                // Resets to full scale instantly and 40 units up, because the previous run ended
                // by shrinking the label to 0.
                this.getCountLabel.transform.DOScale(1, 0.0f);
                this.getCountLabel.rectTransform.localPosition = new Vector3(0, 40);
                // The text appears after 0.1 s, together with the fade-in that is also delayed by
                // 0.1 s.
                Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(0.1f, () =>
                {
                    this.getCountLabel.text = "+" + get_count.ToString();

                });
                this.getCountLabel.DOFade(1, 0.05f).SetDelay(0.1f);
                // Rises 30 units over 1 s with an OutBack ease, then shrinks and fades over 0.2 s
                // while the text clears at once.
                this.getCountLabel.rectTransform.DOAnchorPosY(this.getCountLabel.rectTransform.anchoredPosition.y + 30, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {

                    this.getCountLabel.transform.DOScale(0, 0.2f);
                    this.getCountLabel.DOFade(0, 0.2f);
                    this.getCountLabel.text = string.Empty;

                });
            }
            // Updated on every call, so a gain is shown only once.
            this.prev_count = this.have_count;
        }
        /// <summary>
        /// ビルドに素材がばら撒かれます
        /// </summary>
        /// <param name="total_amount">1-5</param>
        public void eatingElements(int total_amount)
        {
            float scale = 1.3f;
            // Clamped to 0–5 and then doubled, because each Yoyo loop is one direction. Example: 3
            // becomes 6 loops, three pulses to 1.3×, 0.1 s per leg after a 0.7 s delay.
            total_amount = Mathf.Clamp(total_amount, 0, 5);
            total_amount *= 2;

            if (this.eatingSeq != null)
            {
                // The previous bounce is killed and the scale reset to 1, so overlapping calls do
                // not leave the icon enlarged.
                this.eatingSeq.Kill();
            }
            this.harvestIcon.transform.localScale = Vector2.one;
            this.eatingSeq = DOTween.Sequence();
            this.eatingSeq.SetDelay(0.7f);
            this.eatingSeq.Append(this.harvestIcon.transform.DOScale(Vector3.one * scale, 0.1f).SetLoops(total_amount, LoopType.Yoyo))
                .OnComplete(() =>
                {

                });
        }

        /// <summary>
        /// 待機数表示
        /// </summary>
        public void renderStandbyList()
        {
            Transform standbyBuildingList = this.transform.Find("StandbyBuildingList");
            int count = this.getStanbyCount();
            // All markers are hidden first, then one is shown per standby unit.
            foreach (Transform child in standbyBuildingList) {
                child.gameObject.SetActive(false);
            }
            for (int i = 0; i < count; i++)
            {
                Transform child = null;
                if (standbyBuildingList.childCount > i)
                {
                    child = standbyBuildingList.GetChild(i);
                }
                if (child == null)
                {
                    // Child 0 is the clone template, so the list must keep at least one child.
                    // Clones stay parented and are reused on later calls.
                    GameObject instance = GameObject.Instantiate(standbyBuildingList.GetChild(0).gameObject);
                    child = instance.transform;
                    child.SetParent(standbyBuildingList, false);
                }
                child.gameObject.SetActive(true);
                child.GetComponent<Image>().color = UILogic.getNatureColor(this.materialMaster);
            }
        }

        /// <summary>
        /// 待機数を返します
        /// </summary>
        private int getStanbyCount()
        {
            int count = 0;
            // Counts CLOSED units that have a develop id and contain at least one hex of this
            // nature type; a unit with several matching hexes counts once.
            List<UnitData> standby_unit_data_list = ManagerBase<DatabaseManager>.i.unitDataList.Where(a => a.develop_id != null).Where(a => a.status == UnitData.Status.CLOSED).ToList();
            foreach (UnitData unit_data in standby_unit_data_list)
            {
                bool contains = unit_data.hexList.Exists(x => x.natureType == this.targetNatureType);
                if (contains)
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// 必要素材の表示
        /// </summary>
        private void renderHaveCountLabel()
        {
            string suffix = " / ";
            // Zero is written straight to the Text; otherwise the ShowCountCycle gets the value.
            if(this.have_count == 0)
            {
                this.haveCountLabel.text = "0" + suffix + this.need_count.ToString();
                return;
            }
            // Caps the shown count at the requirement: have 130 and need 100 pass 100, with the
            // suffix " / 100".
            int value = Mathf.Min(this.have_count, this.need_count);
            this.haveCountCycle.GetNext(value);
            this.haveCountCycle.suffix = suffix + this.need_count.ToString();
        }

        /// <summary>
        /// レベルアップ可能ならアピールさせる
        /// </summary>
        private void switchAppeal(bool is_appeal_start)
        {
            if(is_appeal_start)
            {
                if(!this.is_appealing)
                {
                    this.is_appealing = true;

                    float scale = 1.1f;
                    this._appeal_seq = DOTween.Sequence();
                    // One pulse scales to 1.1 and back in 0.1 s per leg; the sequence waits 0.5 s
                    // and then repeats forever.
                    this._appeal_seq.Append(this.transform.DOScale(new Vector3(scale, scale, scale), 0.1f).SetLoops(2, LoopType.Yoyo));
                    this._appeal_seq.SetDelay(0.5f);
                    this._appeal_seq.SetLoops(-1, LoopType.Yoyo);
                }
            }else{
                if(this.is_appealing)
                {
                    this.is_appealing = false;
                    // Stopping kills the loop and eases the scale back to 1 after 0.5 s, whatever
                    // point the pulse was at.
                    this._appeal_seq.Kill();

                    this.transform.DOScale( new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
                }
            }
        }
        /// <summary>
        /// レベルアップ可能ならアピールさせる
        /// </summary>
        private bool isAppealable()
        {
            float need_percent = 90;
            // True from 90% of the requirement: have 45 and need 50 give 90, which appeals; 44
            // gives 88, which does not.
            float percent = (float)this.have_count / (float)this.need_count * 100;
            if (percent >= need_percent) { return true; }
            return false;
        }

        /// <summary>
        /// Called through NotificationCenter for "onUseMaterials".
        /// </summary>
        private void onUseMaterials()
        {
            this.render();
        }
    }

}
