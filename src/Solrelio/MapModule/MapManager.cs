/*
 * Builds the scene's hex tiles from the database's hex records, first generating and saving a new
 * map when none exists. init creates one GameObject per record into hexObjectList, then attaches
 * and initialises a HexRenderer on each, and places a marker sprite over every closed town. Other
 * code finds tiles through hexObjectList. renderHexList redraws the tiles that are already open.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Solrelio.HexModule;
using Solrelio.PlannerModule;

namespace Solrelio.MapModule {
    public class MapManager : ManagerBase<MapManager> {
        public List<GameObject> hexObjectList = new List<GameObject>();
        SolrelioDatabaseManager databaseManager;

        /// <summary>
        /// The database manager is cached here, so init depends on Awake having run and on
        /// SolrelioDatabaseManager.i existing at that point.
        /// </summary>
        private void Awake(){
            databaseManager = SolrelioDatabaseManager.i;
        }

        public void init(){
            if(databaseManager.hexAbstractDataList.Count == 0){ // マップがない場合は一回作る
                remakeMaps();
            }

            foreach(HexAbstractData hexData in databaseManager.hexAbstractDataList){
                GameObject gameObject = createHexObject(hexData);
                hexObjectList.Add(gameObject);
            }

            // Renderers are attached only after every tile has been created and added to
            // hexObjectList.
            foreach(GameObject hexObject in hexObjectList){
                hexObject.AddComponent<HexRenderer>().init();
            }
            // Only hexes that are both closed and towns get the point marker. The markers are not
            // stored in any list.
            var closedTownList = hexObjectList.Where(a=> a.GetComponent<Hex>().hexData.open_status == HexOpenStatus.CLOSE
                                                    && a.GetComponent<Hex>().hexData.hex_type == HexType.TOWN)
                                                    .ToList();
            foreach(GameObject o in closedTownList){
                GameObject gameObject = new GameObject("HEX_FARM_POINT");
                gameObject.transform.position = o.transform.position + HexLoggic.getHexSpritePosition();
                SpriteRenderer sr = gameObject.AddComponent<SpriteRenderer>();
                sr.sprite = SpriteFinder.getSprite("Image/Cover/Other/point");
                sr.sortingLayerName = "OnTheHex";
                Color color = Color.white;
                color.a = 0.95f;
                sr.color = color;
            }

        }

        public void renderHexList(){
            foreach(GameObject hexObject in hexObjectList){
                Hex hex = hexObject.GetComponent<Hex>();
                if(hex.hexData.open_status == HexOpenStatus.OPEN){
                    hexObject.GetComponent<HexRenderer>().renderOpenedSprite();
                }
            }
        }

        /// <summary>
        /// Plans a map sized by the player count, builds the abstract tiles, reshapes them into a
        /// maze and derives the detail records. Each step takes the previous result, and both lists
        /// are then stored and saved.
        /// </summary>
        void remakeMaps(){
            int playerCount = databaseManager.playerDataList.Count;
            MapPlan mapPlan = MapPlanner.makeMapPlan(playerCount);
            var hexAbstractDataList = MapLoggic.makeHexAbstractDataList(mapPlan);
            hexAbstractDataList = MapLoggic.makeHexDataListMaze(hexAbstractDataList, mapPlan);
            var hexDetailDataList = MapLoggic.makeHexDetailDataListMaze(hexAbstractDataList, mapPlan);
            databaseManager.hexAbstractDataList = hexAbstractDataList;
            databaseManager.hexDetailDataList = hexDetailDataList;
            databaseManager.saveAll();
        }

        /// <summary>
        /// Names the object by grid coordinates, for example HEX_2_3. It is placed at that cell's
        /// world position and gets a 1.5-unit square collider.
        /// </summary>
        GameObject createHexObject(HexAbstractData hexData){
            GameObject gameObject = new GameObject($"HEX_{hexData.x}_{hexData.y}");
            gameObject.transform.localScale = Vector2.one;
            gameObject.transform.position = HexLoggic.toWorldPosition(new Vector2(hexData.x, hexData.y));

            BoxCollider2D boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
            boxCollider2D.size = Vector2.one * 1.5f;

            gameObject.AddComponent<Hex>().hexData = hexData;

            return gameObject;
        }

    }
}
