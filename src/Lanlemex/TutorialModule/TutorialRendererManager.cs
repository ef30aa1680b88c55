/*
 * Shows the tutorial panels and highlights. It instantiates the TutorialCanvas prefab, whose
 * children are panels, and shows at most one child at a time, chosen by the current tutorial
 * state. Highlighted hexes are drawn as temporary HexDummy copies kept in a list so hideLight can
 * destroy them.
 */
using System.Collections.Generic;
using UnityEngine;
using Tack;
using DG.Tweening;
using UnityEngine.UI;
using Lanlemex.UnitModule;

namespace Lanlemex.TutorialModule {
  // TutorialManagerの描画を担当するマネージャー
  // あとオブジェクトの光らせ演出
  public class TutorialRendererManager : ManagerBase<TutorialRendererManager> {

    GameObject canvas;
    List<GameObject> dummyGameObjectList = new List<GameObject>();

    /// <summary>
    /// Every panel starts hidden, so nothing shows until show picks a state's panel.
    /// </summary>
    void Awake() {
      this.canvas = Instantiate(PrefabFinder.getPrefab("Prefab/UI/TutorialCanvas"));
      foreach (Transform transform in this.canvas.transform) {
        transform.gameObject.SetActive(false);
      }
    }

    public void hideLight() {
      this.dummyGameObjectList.ForEach((a) => {
        Destroy(a);
      });
      this.dummyGameObjectList = new List<GameObject>();
    }

    /// <summary>
    /// For each hex, a DUMMY copy with a highlighted ground is placed on the Default layer at order
    /// 9999, so it draws above the real tiles. Calling this again adds more dummies without
    /// removing the old ones.
    /// </summary>
    public void showLight(GameObject unitObject, List<GameObject> hexObjectList) {
      var orgins = unitObject.GetComponent<Unit>().hexObjectList;
      foreach (var hexObject in hexObjectList) {
        var dummy = new GameObject("DUMMY");
        dummy.AddComponent<HexDummy>().render(hexObject);
        dummy.GetComponent<HexDummy>().ground.GetComponent<SpriteRenderer>().
          color = Pallete.HEX_HIGHLIGHT;
        dummy.GetComponent<HexDummy>().ground.GetComponent<SpriteRenderer>().
          sortingLayerName = "Default";
        dummy.GetComponent<HexDummy>().ground.GetComponent<SpriteRenderer>().
          sortingOrder = 9999;
        this.dummyGameObjectList.Add(dummy);
      }
    }

    /// <summary>
    /// Drag, Tap and Rotate states share child 0, the tutorial LevelupState uses child 3 and
    /// MergeState child 4. Any other state hides every panel and returns null, so the prefab needs
    /// at least five children.
    /// </summary>
    public GameObject show(ITutorialState s) {
      int t = -1;
      if (s is DragState) t = 0;
      if (s is TapState) t = 0;
      if (s is RotateState) t = 0;
      if (s is LevelupState) t = 3;
      if (s is MergeState) t = 4;

      foreach (Transform transform in this.canvas.transform) {
        transform.gameObject.SetActive(false);
      }

      if (t >= 0) {
        canvas.transform.GetChild(t).gameObject.SetActive(true);
        return canvas.transform.GetChild(t).gameObject;
      }

      return null;
    }

    public void hide() {
      foreach (Transform transform in this.canvas.transform) {
        transform.gameObject.SetActive(false);
      }
    }
  }
}
