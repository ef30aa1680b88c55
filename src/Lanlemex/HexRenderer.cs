/*
 * Draws one hex tile as three child sprites, one for the ground, one for the building cover and
 * one for the icon, plus a HexCanvasRenderer for numbers, all driven by the HexData read from the
 * sibling Hex component. init must run first, because it creates the renderers that render,
 * highright, renderIcon and the sorting methods use. render picks sprites and the harvest label
 * from the hex type and its develop master. renderIcon plays the harvest pulse and cover animation
 * per material, and moves the tile to the "UnitScaling" layer until a 1.05 s timer puts it back on
 * "Default".
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using Tack;
using Lanlemex.UIModule;

namespace Lanlemex {
  // hexのRendererです
  // DRYがまだ反故です
  public class HexRenderer : MonoBehaviour {

    //借地の地面のRenderer
    public SpriteRenderer groundRenderer;

    //建物のカバーのRenderer
    public SpriteRenderer coverRenderer;
    public SpriteRenderer iconRenderer;

    public HexCanvasRenderer hexCanvasRenderer;

    private float icon_origin_scale;

    /// <summary>
    /// Needs a Hex component on the same GameObject. Each child is parented with worldPositionStays
    /// false, so the positions set before parenting act as local offsets.
    /// </summary>
    public void init() {
      var data = this.GetComponent<Hex>().getHexData();

      //グラウンドレンダーを準備
      GameObject groundObject = new GameObject(this.gameObject.name + "_GROUND");
      //オブジェクトを少し上に持っていて
      groundObject.transform.position = new Vector2(0, 0.6f);

      groundObject.transform.position = new Vector2(0, 0);
      groundObject.transform.SetParent(this.transform, false);
      groundRenderer = groundObject.AddComponent<SpriteRenderer>();
      groundRenderer.sortingOrder = HexLogic.toSortingOrder(new Vector2(data.x, data.y));

      //カバーレンダーを準備
      GameObject coverObject = new GameObject(this.gameObject.name + "_COVER");
      coverObject.transform.position = new Vector2(0, 0);
      coverObject.transform.position = new Vector3(0.0f, 0.0f); ;
      var s = 0.15f;
      coverObject.transform.localScale = new Vector3(s, s, s);
      // Kept so renderIcon can restore the cover to this size after shrinking it to zero.
      icon_origin_scale = s;

      coverObject.transform.SetParent(this.transform, false);
      coverRenderer = coverObject.AddComponent<SpriteRenderer>();
      coverRenderer.sortingOrder = HexLogic.toSortingOrder(new Vector2(data.x, data.y)) + 1;

      GameObject iconObject = new GameObject(this.gameObject.name + "_ICON");
      iconObject.transform.SetParent(this.transform, false);
      iconRenderer = iconObject.AddComponent<SpriteRenderer>();
      iconRenderer.sortingOrder = HexLogic.toSortingOrder(new Vector2(data.x, data.y)) + 2;

      // The sortingOrder call below also sets the canvas order at base + 3, which the per-renderer
      // assignments above do not cover.
      hexCanvasRenderer = this.gameObject.AddComponent<HexCanvasRenderer>();
      hexCanvasRenderer.init();

      this.sortingOrder();
    }

    /// <summary>
    /// For each material the harvest master yields, the amount is the master amount plus
    /// hexData.mergePlus, and multi scales it by the combo factor. The tile pulses to 1.3 and back,
    /// with up to 3 loops, and the material is handed to VisitorEffectManager. All sequences start
    /// in the same frame, so several materials overlap rather than queue.
    /// </summary>
    public void renderIcon(int combo) {
      var hexData = this.GetComponent<Hex>().getHexData();
      var develop = DevelopLogic.getDevelopMasterFromHexData(hexData, MasterManager.developMasterList);
      var harvestMaster = HarvestLogic.getHarvestMasterFromDevelop(develop, MasterManager.hexHarvestMasterList);

      foreach (var materialAmount in harvestMaster.getMaterialList) {
        VibrationWrapper.impact(2);
        var materialMaster = MaterialLogic.getMaterialMasterFromMaterialAmount(MasterManager.materialMasterList, materialAmount);
        var material = UILogic.getMaterialHeaderIconObject(materialMaster);

        // 素材出現SE
        ManagerBase<SoundManager>.i.materialAppear(materialMaster.material_name);

        var amount = materialAmount.amount;
        amount = amount + hexData.mergePlus;
        // multi sets both the loop count (clamped to 0..3) and the pulse speed. For example,
        // amount 2 with mergePlus 1 and a multiplier of 2 gives multi 6: 3 loops at 0.05 s per
        // half-pulse.
        var multi = amount * HarvestLogic.getMulti(combo);

        DG.Tweening.Sequence seq;
        seq = DOTween.Sequence().SetLoops(Mathf.Clamp(multi, 0, 3));
        seq.Append(this.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), _getHexShakeDuration(multi)).SetEase(Ease.Linear));
        seq.Append(this.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), _getHexShakeDuration(multi)).SetEase(Ease.OutBounce));

        this.sortingLayer("UnitScaling");
        ManagerBase<VisitorEffectManager>.i.animationFromHex(material.transform, material.GetComponent<UIModule.UIHarvestGauge>().targetNatureType, gameObject, amount, combo);

        // Resetting the cover's scale first means a call made while an earlier cover animation is
        // still running starts from the original size.
        var scale = icon_origin_scale;
        coverRenderer.transform.localScale = Vector2.one * scale;

        // The cover fades out over 0.3 s and shrinks to 0 over 1.0 s. It then fades back in over
        // 0.2 s while scaling back up and shaking; the shake is delayed 0.1 s.
        Sequence coverSeq = DOTween.Sequence();
        coverSeq.Append(coverRenderer.DOFade(0f, 0.3f));
        coverSeq.Append(coverRenderer.transform.DOScale(0f, 1.0f));
        coverSeq.Append(coverRenderer.DOFade(1f, 0.2f));
        coverSeq.Join(coverRenderer.transform.DOScale(scale, 0.2f));
        coverSeq.Join(coverRenderer.transform.DOShakePosition(0.3f, 0.3f, 50, 90f, false, true).SetDelay(0.1f));
      }

      var waitTime = 1.05f;
      // Restores the layer and plays the receive sound once, after all per-material animations
      // have been started.
      ManagerBase<UtilManager>.i.wait(waitTime, () => {
        this.sortingLayer("Default");

        // 素材獲得SE
        ManagerBase<SoundManager>.i.play("material_recieved");
      });
    }

    /// <summary>
    /// Larger multipliers give faster pulses: 10 or more gives 0.025 s, 2 to 9 gives 0.05 s, and
    /// anything below 2 (including 0 or negatives) gives 0.15 s.
    /// </summary>
    private float _getHexShakeDuration(int amount) {
      if (amount >= 10) {
        return 0.025f;
      }
      if (amount >= 2) {
        return 0.05f;
      }
      return 0.15f;
    }

    // Show whether touched or not.
    public void highright(bool b) {
      Color temp = this.groundRenderer.color;
      // Only GARBAGE hexes change colour. Other hex types keep their ground colour whether b is
      // true or false.
      var hexData = this.GetComponent<Hex>().getHexData();
      //コンプが空き地の場合
      if (hexData.hexType == HexType.GARBAGE) {
        if (b) {
          this.groundRenderer.color = Pallete.HEX_HIGHLIGHT;
        }
        else {
          this.groundRenderer.color = Pallete.HEX_FOUNDATION;
        }
      }
    }

    // 見た目のレンダリングをする。
    public void render() {
      var hexData = this.GetComponent<Hex>().getHexData();
      if (hexData.hexType == HexType.GARBAGE) {
        this.groundRenderer.sprite = SpriteFinder.getSprite("Image/Ground/blank01");
        this.groundRenderer.color = Pallete.HEX_FOUNDATION;
        coverRenderer.sprite = null;
        hexCanvasRenderer.render(string.Empty);
      }
      if (hexData.hexType == HexType.NATURE) {
        //別ロジックに変更
        var natureType = MaterialLogic.convertNatureTypeToString(hexData.natureType);
        var filename = "Image/Ground/" + natureType + "01";
        this.groundRenderer.sprite = SpriteFinder.getSprite(filename);
        this.groundRenderer.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);


        // 収穫量表示
        var developMaster = DevelopLogic.getDevelopMasterFromHexData(hexData, MasterManager.developMasterList);
        if (developMaster == null) {
          coverRenderer.sprite = null;
          hexCanvasRenderer.render(string.Empty);
        }
        else {
          // The label is cleared first and only shows a number when mergePlus is above 0. The
          // absorber check comes last, so it blanks the label even then.
          var harvestForRender = developMaster.harvest + hexData.mergePlus;
          hexCanvasRenderer.render(string.Empty);
          if (hexData.mergePlus > 0) {
            hexCanvasRenderer.render(harvestForRender);
          }
          if (developMaster.develop_id == "absorber") {
            hexCanvasRenderer.render(string.Empty);
          }
        }

        if (developMaster != null) {
          filename = "Image/Cover/Building/" + developMaster.sprite_filename;
          coverRenderer.sprite = SpriteFinder.getSprite(filename);
        }
      }
      this.sortingOrder();
    }

    public void sortingOrder() {
      this.sortingOrder(0);
    }

    /// <summary>
    /// Moves all three sprites and the canvas together so the tile's layers never split between
    /// sorting layers.
    /// </summary>
    public void sortingLayer(string name) {
      groundRenderer.sortingLayerName = name;
      coverRenderer.sortingLayerName = name;
      iconRenderer.sortingLayerName = name;
      hexCanvasRenderer.canvas.sortingLayerName = name;
    }

    /// <summary>
    /// Each layer is offset from the hex's base order: ground +0, cover +1, icon +2, canvas +3,
    /// with attach added to all. A base of 100 with attach 0 gives 100, 101, 102, 103.
    /// </summary>
    public void sortingOrder(int attach) {
      //描画順の設定
      HexAbstractData data = this.GetComponent<Hex>().getHexData();
      //hexの描画順の設定
      groundRenderer.sortingOrder =
        HexLogic.toSortingOrder(new Vector2(data.x, data.y)) + attach;

      //coverの描画順の設定
      coverRenderer.sortingOrder =
        HexLogic.toSortingOrder(new Vector2(data.x, data.y)) +
        1 + //地面よりは少し前面にいて欲しい
        attach;


      iconRenderer.sortingOrder =
        HexLogic.toSortingOrder(new Vector2(data.x, data.y)) +
        2 + //地面よりは少し前面にいて欲しい
        attach;

      hexCanvasRenderer.canvas.sortingOrder =
        HexLogic.toSortingOrder(new Vector2(data.x, data.y)) +
        3 + //地面よりは少し前面にいて欲しい
        attach;
    }
  }
}
