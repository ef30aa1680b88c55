/*
 * Builds and refreshes the visuals of one hex tile from the data on its Hex component. init
 * creates child sprite layers (ground, a cover one sorting step above it, and a faded under-layer)
 * plus a cloned canvas holding a count label, a harvest meter and a name banner, then draws either
 * the closed or the opened look. renderOpenedSprite switches on the hex type, picks sprites by a
 * position-derived index, looks up detail data by hex_detail_id, and attaches the matching
 * behaviour component once. Nature hexes go through _natureRender, which also chooses between a
 * harvest count and a progress meter. The other members rely on what init creates, so init must
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Solrelio.MapModule;
using Solrelio.MeepleModule;
using Solrelio.UIModule;

namespace Solrelio.HexModule
{
  public class HexRenderer : MonoBehaviour
  {
    #region Component
    /// <summary>
    /// Both renderers are created in init and stay null until then, including for the sprite
    /// property below.
    /// </summary>
    SpriteRenderer groundRenderer;
    SpriteRenderer coverRenderer;
    Text countLabel;
    HarvestMeterUI harvestMeter;
    #endregion

    /// <summary>
    /// Transform of the cloned canvas; each render path toggles its "NameBackground" child.
    /// </summary>
    Transform hexNatureCanvas;

    MeepleManager meepleManager;

    public Sprite sprite
    {
      get { return groundRenderer.sprite; }
    }

    #region Public Method
    public void init()
    {
      this.meepleManager = FindObjectOfType<MeepleManager>();

      // Get Data
      HexAbstractData hexData = this.GetComponent<Hex>().hexData;

      // Create Component

      // GROUND
      GameObject groundGameObject = new GameObject(this.gameObject.name + "_GROUND");
      // Because SetParent is called with worldPositionStays false, this position becomes the local
      // offset above the hex origin.
      groundGameObject.transform.position = new Vector2(0, 0.6f);
      groundGameObject.transform.SetParent(this.transform, false);
      groundRenderer = groundGameObject.AddComponent<SpriteRenderer>();
      // Sorting order comes from grid coordinates so overlapping tiles draw in a consistent order,
      // and the cover below adds 1 to stay above its own ground.
      groundRenderer.sortingOrder = HexLoggic.toSortingOrder(new Vector2(hexData.x, hexData.y));

      // COVER
      GameObject coverGameObject = new GameObject(this.gameObject.name + "_COVER");
      coverGameObject.transform.position = new Vector2(0, 0.6f);
      coverGameObject.transform.SetParent(this.transform, false);
      coverRenderer = coverGameObject.AddComponent<SpriteRenderer>();
      coverRenderer.sortingOrder = HexLoggic.toSortingOrder(new Vector2(hexData.x, hexData.y)) + 1;

      // ICON
      GameObject iconGameObject = new GameObject(this.gameObject.name + "_ICON");
      iconGameObject.transform.SetParent(this.transform, false);

      // The loaded asset is only a template; the variable is reassigned to the instantiated clone,
      // and only the clone is parented and changed.
      GameObject iconGameObjectPrefab = (GameObject)Resources.Load("Prefab/UI/HexNatureCanvas");
      iconGameObjectPrefab = GameObject.Instantiate(iconGameObjectPrefab);
      iconGameObjectPrefab.transform.SetParent(iconGameObject.transform, false);

      countLabel = iconGameObjectPrefab.transform.Find("CountLabel").transform.GetComponent<Text>();
      // This screen-space placement is replaced below by a zero-duration local move to (15, -20,
      // 0).
      countLabel.transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, iconGameObject.transform.position);

      // Shrinks canvas pixel units to world scale, so a 100-unit wide element spans 1.5 world
      // units.
      iconGameObjectPrefab.transform.localScale = new Vector3(0.015f, 0.015f, 0.01f);
      iconGameObjectPrefab.GetComponent<Canvas>().sortingLayerName = "OnTheHex";
      hexNatureCanvas = iconGameObjectPrefab.transform;

      countLabel.transform.DOLocalMove(new Vector3(15, -20, 0), 0);

      harvestMeter = iconGameObjectPrefab.transform.Find
        ("HarvestMeter").GetComponent<HarvestMeterUI>();

      // UNDER
      
      var under = new GameObject(this.gameObject.name + "_UNDER");
      // The under-layer sits 1.67 units below the tile, tinted white at alpha 0.5. Its renderer is
      // kept only in a local variable, so nothing later changes it.
      under.transform.position = new Vector2(0, -1.67f);
      under.transform.SetParent(this.transform, false);
      var underRenderer = under.AddComponent<SpriteRenderer>();
      underRenderer.sprite = SpriteFinder.getSprite("Image/Under/UnderDirt00");
      var c = Color.white;
      c.a = 0.5f;
      underRenderer.color = c;

      // Closed hexes get only the blank ground; every other status gets the full opened look.
      if (this.gameObject.GetComponent<Hex>().hexData.open_status == HexOpenStatus.CLOSE)
      {
        this.renderClosedSprite();
      }
      else {
        this.renderOpenedSprite();
      }
    }

    /// <summary>
    /// Draws the opened look first so the bounce shows the new sprites. The tile scales to 2 over
    /// 0.2 s, then back to 1 over 0.3 s, while a joined 360° Y spin runs over the first 0.2 s. The
    /// callback uses a separate 0.5 s wait that matches 0.2 + 0.3 s but does not wait for the tween
    /// itself.
    /// </summary>
    public void openEffect(Action callback)
    {
      this.renderOpenedSprite();
      ManagerBase<SoundManager>.i.play("panel_open");

      var scale = 2f;
      // Lifts both layers to "OnTheHex" so the enlarged tile draws over its neighbours; the inner
      // completion handler returns them to "Default".
      groundRenderer.sortingLayerName = "OnTheHex";
      coverRenderer.sortingLayerName = "OnTheHex";
      Sequence seq = DOTween.Sequence();
      seq.Append(
        this.gameObject.transform.DOScale(scale, 0.2f).OnComplete(
          () => { this.gameObject.transform.DOScale(1, 0.3f).SetEase(Ease.InOutBack).OnComplete(
            () =>
            {
              groundRenderer.sortingLayerName = "Default";
              coverRenderer.sortingLayerName = "Default";
            }); }
        )
      );
      seq.Join(this.gameObject.transform.DORotate(new Vector3(0, 360, 0), 0.2f, RotateMode.FastBeyond360));

      ManagerBase<UtilManager>.i.wait(0.5f, callback);
    }

    /// <summary>
    /// Gets a level from the detail data: town_level for a town, near_town_level for a nature hex,
    /// otherwise 1 (also when no record matches). That level picks the effect prefab and the sound,
    /// then the same bounce-and-spin as openEffect plays.
    /// </summary>
    public void levelup(Action callback)
    {
      var hexData = this.GetComponent<Hex>().hexData;

      //Level取得
      var detailData = ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.Where(a => a.hex_detail_id == hexData.hex_detail_id).FirstOrDefault();
      var level = 1;
      if(detailData is HexTownData)
      {
        var town = (HexTownData)detailData;
        level = town.town_level;
      }
      else if(detailData is HexNatureData)
      {
        var nature = (HexNatureData)detailData;
        level = nature.near_town_level;
      }
      //エフェクト
      var levelUpEffect = ManagerBase<EffectManager>.i.getLevelUpEffect(level);
      // The effect is spawned at the hex position without a parent, so it does not scale or spin
      // with the tile.
      GameObject.Instantiate(levelUpEffect, this.gameObject.transform.position, Quaternion.identity);
      ManagerBase<SoundManager>.i.levelup(level);

      var scale = 2f;
      groundRenderer.sortingLayerName = "OnTheHex";
      coverRenderer.sortingLayerName = "OnTheHex";
      Sequence seq = DOTween.Sequence();
      seq.Append(
        this.gameObject.transform.DOScale(scale, 0.2f).OnComplete(
          () => { this.gameObject.transform.DOScale(1, 0.3f).SetEase(Ease.InOutBack).OnComplete(
            () =>
            {
              groundRenderer.sortingLayerName = "Default";
              coverRenderer.sortingLayerName = "Default";
            }); }
        )
      );
      seq.Join(this.gameObject.transform.DORotate(new Vector3(0, 360, 0), 0.2f, RotateMode.FastBeyond360));

      ManagerBase<UtilManager>.i.wait(0.5f, callback);
    }

    #endregion

    #region Private Method
    /// <summary>
    /// The two-digit format pads the index, so index 3 loads "Image/Ground/blank03".
    /// </summary>
    void renderClosedSprite()
    {
      var hexData = this.gameObject.GetComponent<Hex>().hexData;
      groundRenderer.sprite = SpriteFinder.getSprite("Image/Ground/blank" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"));
    }

    /// <summary>
    /// The cover is cleared and reset to white first, so a building or road from an earlier render
    /// never survives a type change. Types without a case keep their old ground sprite with an
    /// empty cover.
    /// </summary>
    public void renderOpenedSprite()
    {
      var gameObject = this.gameObject;
      var hexData = this.gameObject.GetComponent<Hex>().hexData;

      SpriteRenderer renderer = this.groundRenderer;
      SpriteRenderer coverRenderer = this.coverRenderer;

      coverRenderer.color = Color.white;
      coverRenderer.sprite = null;

      SolrelioDatabaseManager dm = ManagerBase<SolrelioDatabaseManager>.i;

      // Entries with an empty id are excluded, so a hex whose id is empty gets null detail data.
      var detailData = dm.hexDetailDataList.Where(
        a => a.hex_detail_id != string.Empty && a.hex_detail_id == hexData.hex_detail_id).FirstOrDefault();
      var hexType = hexData.hex_type;

      switch (hexType)
      {
        case HexType.NATURE:
          {
            this._natureRender();
          }
          break;
        case HexType.MONUMENT:
          {
            // Needs a HexMonumentData record for this hex. First throws if no monument master
            // matches its monument_id.
            var monumentData = (HexMonumentData)detailData;
            renderer.sprite = SpriteFinder.getSprite("Image/Ground/plain" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"));
            Debug.Log(monumentData.monument_id);
            var monumentMaster = SolrelioMasterManager.monumentMasterList.First(a => a.monument_id == monumentData.monument_id);

            coverRenderer.sprite = SpriteFinder.getSprite("Image/Cover/Building/" + monumentMaster.sprite_filename);

            // The check keeps repeated re-renders, such as those triggered by neighbours, from
            // stacking duplicate behaviour components.
            if (this.gameObject.GetComponent<HexMonument>() == null)
            {
              this.gameObject.AddComponent<HexMonument>();
            }

            hexNatureCanvas.Find("NameBackground").gameObject.SetActive(true);
            hexNatureCanvas.Find("NameBackground").GetComponentInChildren<Text>().text = HexLoggic.getHexName(hexData, detailData);
          }
          break;
        case HexType.PLAIN:
          {
            renderer.sprite = SpriteFinder.getSprite("Image/Ground/plain" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"));
            if (this.gameObject.GetComponent<HexPlain>() == null)
            {
              this.gameObject.AddComponent<HexPlain>();
            }
          }
          break;
        case HexType.TOWN:
          {
            // Get Data
            var townData = (HexTownData)detailData;

            renderer.sprite = SpriteFinder.getSprite("Image/Ground/plain" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"));

            // The building sprite is chosen by the town's level; First throws if that level is
            // missing from the master list.
            var townMaster = SolrelioMasterManager.townMasterList.First(a => a.town_level == townData.town_level);

            coverRenderer.sprite = SpriteFinder.getSprite("Image/Cover/Building/" + townMaster.sprite_filename);

            // Logic
            if (this.gameObject.GetComponent<HexTown>() == null)
            {
              this.gameObject.AddComponent<HexTown>();
            }

            hexNatureCanvas.Find("NameBackground").gameObject.SetActive(true);
            hexNatureCanvas.Find("NameBackground").GetComponentInChildren<Text>().text = HexLoggic.getHexName(hexData, detailData);
          }
          break;
        case HexType.ROAD:
          {
            // Get Hex List around
            var roundHexObjectList = HexLoggic.getHexObjectListFromDirections(
              gameObject, ManagerBase<MapManager>.i.hexObjectList, HexLoggic.getDirections());
            var roadSpriteName = DevelopLoggic.getRoadSpriteName(gameObject, roundHexObjectList);

            renderer.sprite = SpriteFinder.getSprite("Image/Ground/plain" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"));
            coverRenderer.sprite = SpriteFinder.getSprite("Image/Cover/Road/00/" + roadSpriteName);
            if (this.gameObject.GetComponent<HexRoad>() == null)
            {
              this.gameObject.AddComponent<HexRoad>();
            }
          }
          break;


        // Sea uses the "ocean" ground only, with no cover and no behaviour component.
        case HexType.SEA:
          {
            renderer.sprite = SpriteFinder.getSprite("Image/Ground/ocean" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"));
          }
          break;
      }
    }
    #endregion

    #region NATURE
    /// <summary>
    /// Repeats the cover reset and detail lookup, then requires the record to be HexNatureData. The
    /// ground prefix comes from the nature type, and the cover comes from the develop master
    /// matching develop_id.
    /// </summary>
    void _natureRender()
    {
      var gameObject = this.gameObject;
      var hexData = this.gameObject.GetComponent<Hex>().hexData;

      SpriteRenderer renderer = this.groundRenderer;
      SpriteRenderer coverRenderer = this.coverRenderer;

      coverRenderer.color = Color.white;
      coverRenderer.sprite = null;

      SolrelioDatabaseManager dm = ManagerBase<SolrelioDatabaseManager>.i;

      var detailData = dm.hexDetailDataList.Where(
        a => a.hex_detail_id != string.Empty && a.hex_detail_id == hexData.hex_detail_id).FirstOrDefault();
      var natureData = (HexNatureData)detailData;

      var spriteName = string.Empty;
      switch (natureData.nature_type)
      {

        case NatureType.FACTORY: spriteName = "factory" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"); break;
        case NatureType.PLAIN: spriteName = "plain" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"); break;
        case NatureType.WATER: spriteName = "water" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"); break;
        case NatureType.FARM: spriteName = "farm" + HexLoggic.getGroundSpriteIndex(new Vector2(hexData.x, hexData.y)).ToString("00"); break;

      }
      renderer.sprite = SpriteFinder.getSprite("Image/Ground/" + spriteName);

      var developMaster = SolrelioMasterManager.developMasterList.First(a => a.develop_id == natureData.develop_id);

      coverRenderer.sprite = SpriteFinder.getSprite("Image/Cover/Building/" + developMaster.sprite_filename);

      // Days since the last harvest, e.g. day 10 with last harvest on day 7 gives 3.
      var diff = dm.gameData.day - natureData.last_harvested_day;
      var masterData = HarvestLoggic.getCanHarvestMaster(SolrelioMasterManager.hexHarvestMasterList, natureData, diff);

      // A null master means nothing can be harvested yet. The meter then shows progress computed
      // from the elapsed days, the meeples' daily action maximum and today's action index, and
      // stays hidden at 0 or below.
      if (masterData == null)
      {
        countLabel.text = string.Empty;
        var dailyMax = MeepleLoggic.getDayActionCountMax(meepleManager.meepleList);
        var todayCount = MeepleLoggic.getDayActionIndex(meepleManager.meepleList, dm.gameData);
        var percent = HarvestLoggic.getPercentHarvest(SolrelioMasterManager.hexHarvestMasterList, natureData, diff, dailyMax, todayCount);

        if (percent > 0)
        {
          harvestMeter.show();
          harvestMeter.setProgress(percent);
        }
        else
        {
          harvestMeter.hide();
        }
      }
      else {
        // Only the first material's amount is shown, so the entry must have at least one material.
        countLabel.text = masterData.getMaterialList[0].amount.ToString();
        harvestMeter.hide();
      }
      // Logic
      if (this.gameObject.GetComponent<HexNature>() == null)
      {
        this.gameObject.AddComponent<HexNature>();
      }

      // HexDevelopRender is added and initialised once, but render runs on every call.
      if (this.gameObject.GetComponent<HexDevelopRender>() == null)
      {
        this.gameObject.AddComponent<HexDevelopRender>().init();
      }
      this.gameObject.GetComponent<HexDevelopRender>().render();
      var developList = DevelopLoggic.getCanDevlopMasterList(natureData, SolrelioMasterManager.developMasterList);

      // The name banner appears only when the develop master allows a town (creatable_town_level
      // above 0).
      if (developMaster.creatable_town_level > 0)
      {
        hexNatureCanvas.Find("NameBackground").gameObject.SetActive(true);
        hexNatureCanvas.Find("NameBackground").GetComponentInChildren<Text>().text = HexLoggic.getHexName(hexData, detailData);
      }
      else
      {
        hexNatureCanvas.Find("NameBackground").gameObject.SetActive(false);
      }
    }
    #endregion
  }
}
