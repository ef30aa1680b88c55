/*
 * Stateless hex-grid helpers convert grid coordinates to world positions and sorting orders, build
 * ring offsets around a tile, and search lists of tile GameObjects. The searches find same-colour
 * chains, the largest colour group, neighbours, nearest tiles and bounding centres. Most read each
 * tile's coordinates through its Hex component, and every neighbour test uses the six ring-1
 * offsets from getDirections, so those offsets and toWorldPosition must agree on one grid layout.
 * The chain searches are recursive depth-first fills that share one list as both result and
 * visited set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace Lanlemex
{
    /// <summary>
    /// HexTileに関する計算をする処理
    /// 基本的には計算専用でここに処理の記載はしない
    /// ここに値をもたせない、HexTileの多重生成防止ね
    /// （リークしたメモリを管理しづらいのです）
    /// </summary>
    public class HexLogic : MonoBehaviour
    {
        /// <summary>
        /// ヘックスポジションをワールド座標に変換
        /// </summary>
        public static Vector2 toWorldPosition(Vector2 hexPosition)
        {
            float width = 0.88f;
            width = 0.86f;
            float columnWidth = 2.925f;
            float rowHeight = 2.925f;

            // Both spacings are scaled by the width factor, and columns are squeezed further by
            // 0.87, giving a row height of about 2.516 and a column width of about 2.188 world
            // units. Each step in x also lifts y by half a row, so grid (1,0) lands near (2.188,
            // 1.258) and (1,-1) near (2.188, -1.258), which spreads the six ring-1 offsets evenly
            // around a tile.
            rowHeight *= width;
            columnWidth *= width * 0.87f;
            float x = hexPosition.x * columnWidth;
            float y = hexPosition.y * rowHeight + hexPosition.x * rowHeight / 2f;


            return new Vector2(x,y);
        }

        /// <summary>
        /// 座標を想定した配置する時の規則に沿って計算して
        ///座標に描画順を決定する
        /// </summary>
        public static int toSortingOrder(Vector2 hexPosition)
        {


            int order = (99 - (int)hexPosition.y) * 10;
            // Rows dominate: the order is y*100 + x*10 after truncating to int, so grid (3,2)
            // gives 230. A higher row sorts above a lower one only while the x values in use span
            // fewer than 10 columns.
            order = (int) hexPosition.y * 100;
            order += (int) hexPosition.x * 10;
            return order;
        }

        ///<summary>原点の周囲</summary>
        public static List<Vector2> getDirections()
        {
            // Ring 1 only: the six neighbour offsets of a tile.
            return getDirections(1, 1);
        }

        /// <summary>
        /// Concatenates the rings from..to around the origin. Ring 0 is just (0,0) and ring n holds
        /// 6n offsets, so getDirections(0,2) returns 1+6+12 = 19 offsets, and from &gt; to returns
        /// an empty list.
        /// </summary>
        public static List<Vector2> getDirections(int from, int to)
        {
            List<Vector2> result = new List<Vector2>();

            for (int i = from; i <= to; i++)
            {
                List<Vector2> directions = getDirectionsSkip(i);
                foreach (Vector2 direction in directions)
                {
                    result.Add(direction);
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the largest connected group of NATURE tiles sharing one natureType and returns
        /// their GameObjects. Each unchecked NATURE tile seeds a flood fill, and the shared
        /// checkedList puts every tile in at most one group. Ties keep the group found first
        /// because the size test is strict, and an empty list or one with no NATURE tiles gives an
        /// empty result.
        /// </summary>
        public static List<GameObject> getMostChainHexObjectList(List<GameObject> hexObjectList)
        {
            List<HexAbstractData> hexDataList = hexObjectList.Select(a => a.GetComponent<Hex>().getHexData()).ToList();
            List<HexAbstractData> mostChainList = new List<HexAbstractData>();
            List<HexAbstractData> checkedList = new List<HexAbstractData>();

            foreach (HexAbstractData hexData in hexDataList)
            {
                if (hexData.hexType != HexType.NATURE)
                {
                    continue;
                }
                
                if (checkedList.Exists(a => a == hexData))
                {
                    continue;
                }
                // The seed is marked before the fill so its neighbours cannot add it to its own
                // chain a second time.
                checkedList.Add(hexData);

                List<HexAbstractData> chainList = new List<HexAbstractData>();
                chainList.Add(hexData);
                collectMostChain(hexData, hexDataList, chainList, checkedList);

                if (chainList.Count > mostChainList.Count)
                {
                    mostChainList = chainList;
                }
            }

            List<GameObject> result = new List<GameObject>();
            foreach (HexAbstractData hexData in mostChainList)
            {
                // Maps each data entry back to its object; First finds a match because every entry
                // was read from this same list.
                var hex = hexObjectList.First(a => a.GetComponent<Hex>().getHexData() == hexData);
                result.Add(hex);
            }

            return result;
        }

        /// <summary>
        /// Picks the colour with the most NATURE tiles, then returns every non-NONE tile of that
        /// colour, including tiles whose hexType is not NATURE.
        /// </summary>
        public static List<GameObject> getMostMergedHexObjectList(List<GameObject> hexObjectList)
        {
            List<HexAbstractData> hexDataList = hexObjectList.Select(a => a.GetComponent<Hex>().getHexData()).ToList();
            NatureType targetNatureType = getMostNaturetype(hexDataList);

            return getMostMergedHexObjectList(hexObjectList, targetNatureType);
        }

        /// <summary>
        /// Returns every non-NONE tile of the target colour, or none if no tile has that colour.
        /// targetHexData only holds the highest mergePlus tile and is not used for the result.
        /// </summary>
        public static List<GameObject> getMostMergedHexObjectList(List<GameObject> hexObjectList, NatureType targetNatureType)
        {
            List<HexAbstractData> hexDataList = hexObjectList.Select(a => a.GetComponent<Hex>().getHexData()).ToList();
            HexAbstractData targetHexData = null;
            foreach (HexAbstractData hexData in hexDataList)
            {
               
                if (hexData.hexType == HexType.NONE)
                {
                    continue;
                }

                if (hexData.natureType == targetNatureType)
                {
                    if (targetHexData == null)
                    {
                        targetHexData = hexData;
                    }
                    else
                    {
                        if (hexData.mergePlus > targetHexData.mergePlus)
                        {
                            targetHexData = hexData;
                        }
                    }
                }
            }

            List<GameObject> result = new List<GameObject>();

            foreach (GameObject hexObject in hexObjectList)
            {
                var  hexData = hexObject.GetComponent<Hex>().getHexData();
                if (hexData.hexType == HexType.NONE)
                {
                    continue;
                }
                if (hexData.natureType == targetNatureType)
                {
                    result.Add(hexObject);
                }
            }
            
            return result;
        }

        /// <summary>
        /// どの陣営のタイルが一番多いか
        /// </summary>
        private static NatureType getMostNaturetype(List<HexAbstractData> hexDataList)
        {
            // Ties keep the type that comes earlier in UnitLogic's list, because only a strictly
            // larger count replaces the result. With no NATURE tiles, maxCount stays 0 and RED is
            // returned.
            List<NatureType> natureTypeList = UnitLogic.getNatureTypeList();
            NatureType result = NatureType.RED;
            int maxCount = 0;
            foreach (NatureType n in natureTypeList)
            {
                int count = hexDataList.Count(a=> a.hexType == HexType.NATURE && a.natureType == n);
                if (count > maxCount)
                {
                    result = n;
                    maxCount = count;
                } 
            }
            
            return result;
        }

        /// <summary>
        /// 引数のタイルデータ（n周距離）で連鎖データを求める
        /// </summary>
        private static void collectMostChain(HexAbstractData parent, List<HexAbstractData> allList, List<HexAbstractData> chainList , List<HexAbstractData> checkedList)
        {
            List<Vector2> dirs = getDirections();
            foreach (Vector2 dir in dirs)
            {
                int x = parent.x + (int)dir.x;
                int y = parent.y + (int)dir.y;

                // When several entries share a coordinate, only the first matching one is
                // considered.
                HexAbstractData hexData = allList.FirstOrDefault(a => a.x == x && a.y == y && a.hexType == HexType.NATURE && a.natureType == parent.natureType);
                
                if (hexData == null)
                {
                    continue;
                }

                if (checkedList.Exists(a => a == hexData))
                {
                    continue;
                }

                chainList.Add(hexData);
                checkedList.Add(hexData);
                collectMostChain(hexData, allList, chainList, checkedList);
            }
        }

        /// <summary>
        /// Returns the centre of the world-space bounding box of the tiles, not the average of
        /// their positions. The list must not be empty, since Min and Max throw on an empty
        /// sequence.
        /// </summary>
        public static Vector2 getCenterPositionFromHexList(List<GameObject> hexObjectList)
        {
            List<HexAbstractData> hexDataList = hexObjectList.Select(a => a.GetComponent<Hex>().getHexData()).ToList();
            List<Vector2> worldPositions = hexDataList.Select(a => toWorldPosition(new Vector2(a.x, a.y))).ToList();

            float maxY = hexObjectList.Max(a => (a.GetComponent<Hex>().getHexData().y));
            float maxX = hexObjectList.Max(a => (a.GetComponent<Hex>().getHexData().x));
            float minY = hexObjectList.Min(a => (a.GetComponent<Hex>().getHexData().y));
            float minX = hexObjectList.Min(a => (a.GetComponent<Hex>().getHexData().x));


            // The bounds come from world positions, so tiles (0,0) and (1,0) span (0,0) to about
            // (2.188,1.258), giving a centre near (1.094,0.629).
            minY = worldPositions.Min(a => (a.y));
            maxY = worldPositions.Max(a => (a.y));
            minX = worldPositions.Min(a => (a.x));
            maxX = worldPositions.Max(a => (a.x));

            Vector2 min = toWorldPosition(new Vector2(minX, minY));
            Vector2 max = toWorldPosition(new Vector2(maxX, maxY));

            min = new Vector2(minX,minY);
            max = new Vector2(maxX,maxY);

            Vector2 d = max - min;
            Vector2 center = min + (d * 0.5f);
            return center;
        }

        /// <summary>
        /// HexObjectリストをソートして返す
        /// </summary>
        public static List<GameObject> sortRoundList(GameObject baseObject, List<GameObject> hexObjectList)
        {
            // Orders by squared 3D distance between transforms, nearest first. OrderBy is stable,
            // so equal distances keep input order, and baseObject itself, if listed, sorts to the
            // front at distance zero.
            var result = hexObjectList.OrderBy(
                a => (baseObject.transform.position - a.transform.position).sqrMagnitude
                ).ToList();

            return result;
        }

        /// <summary>
        /// 連鎖しているリストを返す
        /// </summary>
        public static List<GameObject> getChainHexObjectLst(List<GameObject> chainBaseList, List<GameObject> hexObjectList, bool containBuilding)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (var chainBase in chainBaseList)
            {
                collectChain(result, chainBase, hexObjectList, containBuilding);
            }
            return result;
        }

        /// <summary>
        /// 連鎖しているリストを返す
        /// </summary>
        public static List<GameObject> getChainHexObject(GameObject chainBase, List<GameObject> hexObjectList)
        {
            return getChainHexObjectLst(new List<GameObject> { chainBase }, hexObjectList, true);
        }

        public static List<GameObject> getChainHexObjectList(List<GameObject> chainBaseList, List<GameObject> hexObjectList)
        {
            return getChainHexObjectLst(chainBaseList, hexObjectList, true);
        }

        public static List<GameObject> getChainHexObjectListForMerge(List<GameObject> chainBaseList, List<GameObject> hexObjectList)
        {
            // Only bases with a non-empty develop_id start a search, but the fill itself also
            // accepts neighbours with a develop_id.
            List<GameObject> result = new List<GameObject>();
            foreach (var chainBase in chainBaseList)
            {
                if (!string.IsNullOrEmpty(chainBase.GetComponent<Hex>().getHexData().develop_id))
                {
                    collectChain(result, chainBase, hexObjectList, true);
                }
            }
            return result;
        }

        /// <summary>
        /// 連鎖を探る
        /// </summary>
        private static void collectChain(List<GameObject> chainList, GameObject baseObject, List<GameObject> hexObjectList, bool containBuilding)
        {
            List<Vector2> directions = getDirections();
            List<GameObject> aroundObjects = getHexObjectListFromDirections(baseObject, hexObjectList, directions);
            var targetData = baseObject.GetComponent<Hex>().getHexData();
            foreach (GameObject arround in aroundObjects)
            {    
                if (chainList.Exists(a => a == arround))
                {
                    continue;
                }
                var aroundData = arround.GetComponent<Hex>().getHexData();
                if (aroundData.hexType == HexType.NONE)
                {
                    continue;
                }
                if (aroundData.hexType == targetData.hexType && aroundData.natureType == targetData.natureType)
                {
                    // With containBuilding false, tiles with a develop_id are neither added nor
                    // expanded through, so they also split chains that would pass across them.
                    if (!containBuilding && !string.IsNullOrEmpty(aroundData.develop_id))
                    {
                        continue;
                    }

                    chainList.Add(arround);
                    collectChain(chainList, arround, hexObjectList, containBuilding);
                }
            }
        }

        /// <summary>
        /// 方向リストにある座標の
        /// HexObjectリストを返す
        /// </summary>
        public static List<GameObject> getHexObjectListFromDirections(GameObject baseHex, 
                                                                      List<GameObject> hexObjectList, 
                                                                      List<Vector2> directions)
        {
            // Offsets are truncated to int and added to the base cell. For each one, the first
            // object at that cell is taken and absent cells are skipped. Results follow the order
            // of directions, so repeated offsets yield repeated objects.
            var hexData = baseHex.GetComponent<Hex>().getHexData();
            var hexDataPosition = new Vector2(hexData.x, hexData.y);
            int hexX = (int)hexDataPosition.x;
            int hexY = (int)hexDataPosition.y;

            List<GameObject> result = new List<GameObject>();
            foreach (Vector2 dir in directions)
            {
                var hitObject = hexObjectList.FirstOrDefault(a => a.GetComponent<Hex>().getHexData().x == hexX + (int)dir.x &&
                                                                  a.GetComponent<Hex>().getHexData().y == hexY + (int)dir.y);
                if (hitObject == null)
                {
                    continue;
                }

                var data = hitObject.GetComponent<Hex>().getHexData();
                
                result.Add(hitObject);
            }


            
            return result;
        }

        /// <summary>
        /// ワールド座標から、再接近のHEXを得る
        /// </summary>
        public static GameObject getNearHexObjectFromWorldPosition(List<GameObject> hexObjectList, Vector2 pos)
        {
            return getNearHexObjectFromWorldPosition(hexObjectList, pos, 1.5f);
        }

        public static GameObject getNearHexObjectFromWorldPosition(List<GameObject> hexObjectList, Vector2 pos, float maxDistance)
        {
            GameObject result = null;
            // nearDistance starts at the limit and is compared with squared distances, so
            // maxDistance acts as a squared radius: the default 1.5 admits tiles within about 1.22
            // world units. Positions come from toWorldPosition on grid data, not from transforms.
            // Ties keep the earlier tile, and null means no tile is in range.
            float nearDistance = maxDistance;
            foreach (var hexObject in hexObjectList)
            {
                var hexData = hexObject.GetComponent<Hex>().getHexData();
                Vector2 worldPos = toWorldPosition(new Vector2(hexData.x, hexData.y));
                Vector2 d = pos - worldPos;
                float dist = d.sqrMagnitude;

                if (dist < nearDistance)
                {
                    result = hexObject;
                    nearDistance = dist;
                }
            }

            return result;
        }

        /// <summary>リストの要素の書き方が毎回面倒くさくなっているので
        /// ここに定義する</summary>
        private static List<Vector2> getDirectionsSkip(int skip)
        {
            List<Vector2> result = new List<Vector2>();

            if (skip == 0)
            {
                result.Add(Vector2.zero);
                return result;
            }

            Vector2 up = new Vector2(0, 1) * skip;
            Vector2 leUp = new Vector2(-1, 1) * skip;
            Vector2 ri = new Vector2(1, 0) * skip;
            Vector2 leDown = new Vector2(-1, 0) * skip;
            Vector2 riDown = new Vector2(1, -1) * skip;
            Vector2 down = new Vector2(0, -1) * skip;

            result.Add(up);
            result.Add(ri);
            result.Add(riDown);
            result.Add(down);
            result.Add(leDown);
            result.Add(leUp);

            // Each pass moves i cells from every corner along its edge toward the next corner, so
            // the offsets are not in walking order around the ring.
            for (int i = 1; i < skip; i++)
            {
                result.Add(up + new Vector2(i, -i));
                result.Add(ri + new Vector2(0, -i));
                result.Add(riDown + new Vector2(-i, 0));
                result.Add(down + new Vector2(-i, i));
                result.Add(leDown + new Vector2(0, i));
                result.Add(leUp + new Vector2(i, 0));
            }

            return result;
        }
    }
}
