/*
 * Implements a placeable piece built from hex objects that the player drags onto the map or taps
 * to rotate. Gestures arrive through the NotificationCenter "onGesture" message. A HOLD on an
 * opened unit turns on `movable`, and from then on `Update` moves the unit toward the pointer each
 * frame and checks the cells under it. On release the unit is handed to a `TurnEndState` through
 * `setUnit`, or it animates back to `startPosition`. `movable` is stored in `unitData`, so `init`
 * must run before the first `Update` or gesture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using Lanlemex.GameModule;

namespace Lanlemex.UnitModule {
public class Unit : MonoBehaviour {
    public UnitData unitData;
    public Vector2 startPosition;
    public List<GameObject> hexObjectList = new List<GameObject>();
    /// <summary>
    /// Unit position recorded when the HOLD began. `_unitMove` adds 30% of the vertical distance
    /// travelled since then to the drag target.
    /// </summary>
    public Vector2 _dragStartPosition;
    float current_hover_y;

    bool movable {
        get {
            return unitData.isMoving;
        }

        set {
            unitData.isMoving = value;
            return;
        }
    }

    void Awake () {
        // Every gesture is delivered to every registered unit, which is why `onGesture` first
        // compares the gesture's target with this gameObject.
        NotificationCenter.DefaultCenter.AddObserver (this, "onGesture");
    }

    public void init (UnitData unitData) {
        this.unitData = unitData;
    }

    /// <summary>
    /// Moves the first child by the negative of the hex group's center so the group sits centered
    /// on the unit's own position. For example, a center of (1, 0.5) puts the child at (-1, -0.5).
    /// </summary>
    public void adjustCenter () {
        Vector2 center_pos = HexLogic.getCenterPositionFromHexList (hexObjectList);
        transform.GetChild (0).transform.localPosition = center_pos * -1f;
    }

    // Update is called once per frame
    void Update () {
        if (movable) {
            // A stop state ends an active drag at once and sends the unit back to its start
            // position.
            if (ManagerBase<GameStateManager>.i.state is StopState || ManagerBase<GameStateManager>.i.isStop) {
                movable = false;
                resetMove ();
                return;
            }

            // ドラッグ中
            if (TapWrapper.getMouseButton ()) {
                _unitMove ();
                // The result is not used here; the call is made each frame so the map highlight
                // follows the dragged unit.
                canSetMap ();
            }

            // ドラッグ終了
            if (TapWrapper.getMouseButtonUp ()) {
                // Each failing condition posts its own debug message before the combined decision
                // below.
                if (!canSetMap ()) {
                    Hashtable table = UIDebugText.makeTable ("No CanSetMap");
                    NotificationCenter.DefaultCenter.PostNotification (this, "onDebug", table);
                }
                if (!canState ()) {
                    Hashtable table = UIDebugText.makeTable ("No CanState");
                    NotificationCenter.DefaultCenter.PostNotification (this, "onDebug", table);
                }
                if (!unitData.canPut) {
                    Hashtable table = UIDebugText.makeTable ("No CanPut");
                    NotificationCenter.DefaultCenter.PostNotification (this, "onDebug", table);
                }
                // Placement needs a free cell under every hex, an `ActionableState` and
                // `unitData.canPut`. `movable` is cleared on both branches so `Update` stops
                // driving the drag.
                if (canSetMap () && canState () && unitData.canPut) {
                    movable = false;
                    setUnit ();
                } else {
                    movable = false;
                    resetMove ();
                }
            }
        }
    }

    void resetMove () {
        // The 0.2 s `OutBack` tween runs alongside the instant steps below. Scale returns to
        // `UnitManager.SCALE` after `_unitMove` set it to 1, and the layer returns from "UnitHand"
        // to "Unit".
        transform.DOMove (startPosition, 0.2f).SetEase (Ease.OutBack);
        adjustCenter ();
        transform.localScale = Vector2.one * UnitManager.SCALE;
        for(int i = 0; i < hexObjectList.Count; i++){
            hexObjectList[i].GetComponent<HexRenderer>().sortingLayer("Unit");
        }
        MapManager map = GameObject.FindObjectOfType<MapManager> ();
        // Clears the highlight on every map hex, not only on the cells that were lit.
        foreach (GameObject hex_object in map.getHexObjectList ()) {
            hex_object.GetComponent<HexRenderer> ().highright (false);
        }
    }

    /// <summary>
    /// The unit does not place itself; it passes its gameObject to a new `TurnEndState` and
    /// switches the game state to it.
    /// </summary>
    public void setUnit () {
        TurnEndState state = new TurnEndState ();
        state.setUnitObject (gameObject);
        ManagerBase<GameStateManager>.i.changeState (state);
    }

    /* 地形に配置できるか計算するやつ */
    public bool canSetMap () {
        MapManager map = GameObject.FindObjectOfType<MapManager> ();
        bool isAdjacency = false; // 隣接しているか
        List<GameObject> nearHexObjectList = new List<GameObject> ();
        foreach (GameObject hex_object in hexObjectList) {
            GameObject near = HexLogic.getNearHexObjectFromWorldPosition (map.getHexObjectList (), hex_object.transform.position);
            if (near == null) {
                nearHexObjectList = new List<GameObject> ();
                break;
            }

            // 地形へ上書きできるかチェック
            if (near.GetComponent<Hex> ().getHexData ().hexType != HexType.NONE) {
                nearHexObjectList = new List<GameObject> ();
                break;
            }

            // 隣接しているかチェック
            List<Vector2> directions = HexLogic.getDirections ();
            List<GameObject> hexObjectAroundList = HexLogic.getHexObjectListFromDirections (near, map.getHexObjectList (), directions);
            foreach (GameObject hexObjectAround in hexObjectAroundList) {
                if (
                    hexObjectAround.GetComponent<Hex> ().getHexData ().hexType == hex_object.GetComponent<Hex> ().getHexData ().hexType &&
                    hexObjectAround.GetComponent<Hex> ().getHexData ().natureType == hex_object.GetComponent<Hex> ().getHexData ().natureType
                ) {
                    isAdjacency = true;
                }
            }

            nearHexObjectList.Add (near);
        }

        map.highlight (nearHexObjectList);
        if (nearHexObjectList.Count == 0) {
            return false;
        }

        return true;
    }

    /* ユニットを回転させる */
    public void rotate () {
        if (ManagerBase<GameStateManager>.i.state is GameOverState) {
            return;
        }

        // 1ブロックの時はストップ
        if (hexObjectList.Count <= 1) {
            return;
        }

        unitData.rotate_count++;

        // 回転情報を作る
        Vector2[] exchange_position_list = hexObjectList.Select (a => new Vector2 (a.GetComponent<Hex> ().getHexData ().x, a.GetComponent<Hex> ().getHexData ().y)).ToArray ();

        // 回転
        ManagerBase<SoundManager>.i.play ("rotate");
        for (int i = 0; i < hexObjectList.Count; i++) {
            HexAbstractData data = hexObjectList[i].GetComponent<Hex> ().getHexData ();
            float duration = 0.3f;
            if (i == hexObjectList.Count - 1) {
                // 最後は最初の位置情報
                var exchangeXY = exchange_position_list[0];
                data.x = (int)exchangeXY.x;
                data.y = (int)exchangeXY.y;
            } else {
                // 次の位置情報へ移動
                var exchangeXY = exchange_position_list[i + 1];
                data.x = (int)exchangeXY.x;
                data.y = (int)exchangeXY.y;
            }

            // A per-iteration local is captured by the completion callback because the loop
            // variable `i` has moved on by the time the tween finishes.
            GameObject hexObject = hexObjectList[i];
            Vector2 local_position = HexLogic.toWorldPosition (new Vector2 (data.x, data.y));
            // The hex is re-rendered and given sorting order 10000 only after its 0.3 s move
            // completes.
            hexObjectList[i].transform.DOLocalMove (local_position, duration).OnComplete (() => {
                hexObject.GetComponent<HexRenderer> ().render ();
                hexObject.GetComponent<HexRenderer>().sortingOrder(10000);
            });
        }
    }

    /// <summary>
    /// `is` also accepts any subclass of `ActionableState`.
    /// </summary>
    bool canState () {
        if (ManagerBase<GameStateManager>.i.state is ActionableState) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the unit 3 world units above the pointer and adds 30% of its vertical offset from the
    /// drag start. For example, pointer y = 1, unit y = 5 and start y = 4 give target y = 1 + 3 +
    /// 0.3 = 4.3. Scale is set to 1 while dragging.
    /// </summary>
    private void _unitMove () {
        Vector2 after_position = (Vector2) Camera.main.ScreenToWorldPoint (TapWrapper.getMousePosition ());
        Vector2 target_position = after_position + Vector2.up * 3;
        target_position.y += (((Vector2) this.transform.position - _dragStartPosition) * 0.3f).y;
        transform.localScale = Vector2.one;
        transform.DOMove (target_position, 0.1f);
    }

    private void onGesture (NotificationCenter.Notification n) {
        GameObject target_object = n.data["gameObject"] as GameObject;
        if (target_object != this.gameObject) {
            return;
        }

        // STOP処理
        bool canAction = true;
        // Stop and game-over states block all gestures on the unit and report "Stop State".
        if (ManagerBase<GameStateManager>.i.state is StopState) {
            canAction = false;
        }
        if (ManagerBase<GameStateManager>.i.state is GameOverState) {
            canAction = false;
        }
        if(!canAction){
            Hashtable table = UIDebugText.makeTable ("Stop State");
            NotificationCenter.DefaultCenter.PostNotification (this, "onDebug", table);
            return;
        }

        var type = (GestureManager.TYPE) n.data["type"];
        bool isTouching = hexObjectList.Exists (a => target_object == a);
        isTouching = target_object == this.gameObject ? true : false;

        if (isTouching) {

            // The exceptions below are used only to send refusal messages to the debug text. A
            // closed unit is always reported, while refused moves or rotations are reported only
            // when the tutorial `begginer` flag is set.
            try {

                if (unitData.status == UnitData.Status.OPENED) {

                    if (type == GestureManager.TYPE.HOLD) {
                        if (unitData.canMove) {
                            ManagerBase<SoundManager>.i.play ("catch");
                            movable = true;
                            current_hover_y = 0.01f;
                            // Drag origin for `_unitMove`. The hex sorting layer is switched to
                            // "UnitHand" until `resetMove` restores it.
                            _dragStartPosition = this.transform.position;
                            for(int i = 0; i < hexObjectList.Count; i++){
                                hexObjectList[i].GetComponent<HexRenderer>().sortingLayer("UnitHand");
                            }
                        } else {
                            if (ManagerBase<DatabaseManager>.i.tutorialData.begginer) {
                                throw new UnityException ("UnitStatus NoMove");
                            }
                        }
                    }

                    if (type == GestureManager.TYPE.TAP) {
                        if (unitData.canRotate) {
                            rotate ();
                        } else {
                            if (ManagerBase<DatabaseManager>.i.tutorialData.begginer) {
                                throw new UnityException ("UnitStatus NoRotate");
                            }
                        }
                    }

                } else {
                    throw new UnityException ("UnitStatus NoOpen");
                }

            } catch (UnityException e) {
                Hashtable table = UIDebugText.makeTable (e.Message);
                NotificationCenter.DefaultCenter.PostNotification (this, "onDebug", table);
            }

        }
    }
}

}
