/*
 * Drives one player's piece on the hex map. The piece is placed from its PlayerData and listens
 * for gestures. While ready, it either shows a held tile's info or moves one step to an adjacent
 * open, non-sea tile. After a move it updates the player's coordinates, posts onReachHexPanel and
 * hands off to the tile's collect, road, plain or force-action behaviour, most of which end the
 * action through finish. finish and ready refresh the remaining-action balloon and highlight
 * reachable neighbours through HexLightupManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using Solrelio.MapModule;
using Solrelio.UIModule;
using Solrelio.HexModule;
using Solrelio.GameModule;


namespace Solrelio.MeepleModule {
    public class Meeple : MonoBehaviour {
        public PlayerData playerData;
        Mover mover;
        MapManager mapManager;

        /// <summary>
        /// Gates gesture input. It is set by ready and by landing on a road, and cleared when a
        /// move starts.
        /// </summary>
        public bool isReady = false;

        /// <summary>
        /// Subscribes to onGesture as soon as the component exists.
        /// </summary>
        private void Awake(){
            mapManager = FindObjectOfType<MapManager>();
            NotificationCenter.DefaultCenter.AddObserver(this, "onGesture");
        }

        /// <summary>
        /// Reuses an existing Mover or adds one, then snaps to the world position of the player's
        /// grid cell.
        /// </summary>
        public void init(PlayerData playerData){
            mover = gameObject.GetComponent<Mover>();
            if(mover == null){
                mover = gameObject.AddComponent<Mover>();
            }
            this.playerData = playerData;
            transform.position = HexLoggic.toWorldPosition(new Vector2(playerData.x, playerData.y));
        }

        /// <summary>
        /// Marks the piece ready, reports the tile it stands on as reached, and shows the remaining
        /// count and reachable highlights. First throws if no tile matches the player's
        /// coordinates.
        /// </summary>
        public void ready(){
            isReady = true;
            GameObject hexObject = FindObjectOfType<MapManager>().hexObjectList.Where(a=> {
                return a.GetComponent<Hex>().hexData.x == playerData.x && a.GetComponent<Hex>().hexData.y == playerData.y;
            }).First<GameObject>();
            Hashtable data = new Hashtable();
            data.Add("gameObject", hexObject);
            data.Add("meeple", gameObject);
            NotificationCenter.DefaultCenter.PostNotification(this, "onReachHexPanel", data);
            setActionCount();
            light();
        }

        public void setActionCount(){
            GetComponentInChildren<BalloonCanvas>().setCount(playerData.action_count - SolrelioDatabaseManager.i.gameData.action_index);
        }

        /// <summary>
        /// Ignores sea and closed tiles, then requires a distance of exactly 1; any other target
        /// does nothing.
        /// </summary>
        void testMove(GameObject hexObject){
            HexAbstractData hexData = hexObject.GetComponent<Hex>().hexData;
            if(hexData.hex_type == HexType.SEA){
                return;
            }
            
            if(hexData.open_status == HexOpenStatus.CLOSE){
                return;
            }

            int cost = HexLoggic.getDistance(new Vector2(playerData.x, playerData.y), new Vector2(hexData.x, hexData.y));
            // Only a neighbouring tile, one step away, can be reached.
            if(cost == 1){ // 隣接しているか
                FindObjectOfType<HexLightupManager>().hide();
                hexObject.GetComponent<Hex>().open(()=>{
                    // Cleared as the move starts, so further gestures are ignored until isReady is
                    // set true again.
                    isReady = false;
                    // The footstep sound plays 0.35 seconds after the move begins.
                    ManagerBase<UtilManager>.i.wait(0.35f, ()=> {
                        ManagerBase<SoundManager>.i.play("foot");
                    });
                    mover.moveTo(HexLoggic.toWorldPosition(new Vector2(hexData.x, hexData.y)), ()=> {
                        // Coordinates change only on arrival, so lookups by player position still
                        // see the old tile during the move.
                        playerData.x = hexData.x;
                        playerData.y = hexData.y;
                        if(hexObject.GetComponent<IHexCollectable>() != null){
                            // The collect callback and the force-action callback can both call
                            // finish; GameManager.finishAction counts the action once.
                            hexObject.GetComponent<IHexCollectable>().collect(this.gameObject,()=>{
                                finish();
                            });
                            Hashtable data = new Hashtable();
                            data.Add("gameObject", hexObject);
                            data.Add("meeple", gameObject);
                            NotificationCenter.DefaultCenter.PostNotification(this, "onReachHexPanel", data);
                            if(hexObject.GetComponent<IHexForceActionable>() != null){
                                hexObject.GetComponent<IHexForceActionable>().forceAction(this.gameObject, ()=>{
                                    finish();
                                });
                            }
                        }else{
                            Hashtable data = new Hashtable();
                            data.Add("gameObject", hexObject);
                            data.Add("meeple", gameObject);
                            NotificationCenter.DefaultCenter.PostNotification(this, "onReachHexPanel", data);
                            // A road does not end the action. The piece becomes ready again and
                            // highlights its new neighbours, so it can keep moving.
                            if(hexObject.GetComponent<HexRoad>() != null){
                                isReady = true;
                                light();
                            }
                            if(hexObject.GetComponent<HexPlain>() != null){
                                finish();
                            }
                            if(hexObject.GetComponent<IHexForceActionable>() != null){
                                hexObject.GetComponent<IHexForceActionable>().forceAction(this.gameObject, ()=>{
                                    finish();
                                });
                            }
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Shows the count as if the current action were already used: action_count 3 and
        /// action_index 0 display 2. This happens before GameManager.finishAction is called, and
        /// then the highlights around the current tile are cleared and redrawn.
        /// </summary>
        void finish(){
            int action_count = SolrelioDatabaseManager.i.gameData.action_index + 1;
            GetComponentInChildren<BalloonCanvas>().setCount(GetComponent<Meeple>().playerData.action_count - action_count);
            FindObjectOfType<HexLightupManager>().hide();
            GameManager.i.finishAction(this.gameObject);

            light();
        }

        private void light(){
            GameObject gameObject = FindObjectOfType<MapManager>().hexObjectList.Where(a=> {
                return a.GetComponent<Hex>().hexData.x == playerData.x && a.GetComponent<Hex>().hexData.y == playerData.y;
            }).First<GameObject>();

            HexAbstractData hexData = gameObject.GetComponent<Hex>().hexData;
            // Only open tiles are searched, so closed neighbours are never highlighted.
            List<GameObject> hexObjectList = MapManager.i.hexObjectList.Where(a => a.GetComponent<Hex>().hexData.open_status == HexOpenStatus.OPEN).ToList();
            List<Vector2> directions = HexLoggic.getDirections();
            List<GameObject> neighbor = HexLoggic.getHexObjectListFromDirections(gameObject, hexObjectList, directions);
            FindObjectOfType<HexLightupManager>().show(neighbor);
        }

        void infoHex(GameObject o){
            if(o != null && o.GetComponent<IHexInfo>() != null){
                o.GetComponent<IHexInfo>().info(this.gameObject);
            }
        }

        void onGesture(NotificationCenter.Notification n){
            // Gestures are ignored while not ready, such as during a move. HOLD shows the tile's
            // info, and any other gesture type on a tile attempts a move.
            if(isReady){
                GameObject o = n.data["gameObject"] as GameObject;
                GestureManager.TYPE type = (GestureManager.TYPE)n.data["type"];
                
                if(type == GestureManager.TYPE.HOLD){
                    infoHex(o);
                }else if(o != null && o != o.GetComponent<Hex>()){
                    testMove(o);
                }
            }
        }
    }
}
