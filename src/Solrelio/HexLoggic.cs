/*
 * Hex-grid math on axial coordinates (x, y), where (1,-1) and (-1,1) count as neighbours: ids,
 * world positions, draw order, ground variants, rings of offsets, neighbour lookup, display names
 * and distance. getDirectionsSkip is the core: it yields the ring of offsets at one distance,
 * which getDirections joins into areas and getDistance searches to count steps. Every method is
 * static and works on the data passed in or on the master lists.
 */
using System.Collections.Generic;
using System.Linq;
using Solrelio.HexModule;
using UnityEngine;

namespace Solrelio
{
    public class HexLoggic : MonoBehaviour
    {
        public static string makeHexDetailId(HexAbstractData hexData)
        {
            // e.g. map 2 at (3,-1) gives "2_3_-1".
            return hexData.map_id.ToString() + "_" + hexData.x.ToString() + "_" + hexData.y.ToString();
        }

        public static Vector3 getHexSpritePosition()
        {
            return new Vector3(0, 0.6f, 0);
        }

        /// <summary>
        /// Columns are 2.6 units apart and rows 2.0 apart; each row is shifted half a column, so
        /// (1,1) lands at (3.9, 2.0).
        /// </summary>
        public static Vector2 toWorldPosition(Vector2 hexPosition)
        {
            float xPadding = 2.55f;
            xPadding += 0.05f;
            float yPadding = 1.93f;
            yPadding += 0.07f;
            float x = hexPosition.x * xPadding + hexPosition.y * xPadding / 2;
            float y = hexPosition.y * yPadding ;
            return new Vector2(x, y);
        }

        public static int toSortingOrder(Vector2 hexPosition)
        {
            // Higher rows draw behind lower ones: y 0 gives 990, y 1 gives 980, and rows above 99
            // go negative.
            return (99 - (int)hexPosition.y) * 10;
        }

        public static int getGroundSpriteIndex(Vector2 hexPosition)
        {
            int x = (int)hexPosition.x;
            int y = (int)hexPosition.y;
            x = Mathf.Abs(x);
            y = Mathf.Abs(y);
            // The absolute values keep the remainder non-negative, giving 1 to 4; e.g. (-2,3)
            // gives 5 % 4 + 1 = 2.
            int index = (x + y) % 4 + 1;
            return index;
        }
    
        public static List<Vector2> getDirections()
        {
            return HexLoggic.getDirections(1, 1);
        }

        /// <summary>
        /// Joins rings from..to in order; from 0 includes the centre (0,0), and a from greater than
        /// to returns an empty list.
        /// </summary>
        public static List<Vector2> getDirections(int from, int to)
        {
            List<Vector2> result = new List<Vector2>();
            for (int i = from; i <= to; i++)
            {
                List<Vector2> _result = HexLoggic.getDirectionsSkip(i);
                foreach (Vector2 v in _result)
                {
                    result.Add(v);
                }
            }
            return result;
        }

        public static List<GameObject> getHexObjectListFromDirections(GameObject baseHex, List<GameObject> hexObjectList, List<Vector2> directions)
        {
            var baseHexData = baseHex.GetComponent<Solrelio.HexModule.Hex>().hexData;
            Vector2 baseHexPosition = new Vector2(baseHexData.x, baseHexData.y);
            int baseHexPositionX = (int)baseHexPosition.x;
            int baseHexPositionY = (int)baseHexPosition.y;
            List<GameObject> resultHexObject = new List<GameObject>();
       

            bool skipPriority = true;
            if (baseHexData.hex_type == HexType.ROAD || baseHexData.hex_type == HexType.TOWN)
            {
                skipPriority = true;
            }

            // The result follows the order of directions; offsets with no hex in hexObjectList are
            // skipped, and each lookup scans the whole list.
            foreach (Vector2 dir in directions)
            {
                var hexObject = hexObjectList.Where(a => a.GetComponent<Solrelio.HexModule.Hex>().hexData.x == baseHexPositionX + (int)dir.x && a.GetComponent<Solrelio.HexModule.Hex>().hexData.y == baseHexPositionY + (int)dir.y).FirstOrDefault();
                if (hexObject == null) continue;
                var detail = hexObject.GetComponent<Solrelio.HexModule.Hex>().hexData;

                resultHexObject.Add(hexObject);

            }
            return resultHexObject;
        }

        public static string getTownName(int town_level)
        {
            if (town_level == 0)
            {
                return "集落";
            }            
            else if (town_level == 1 )
            {
                return "街";
            }
            else {
                // Levels 2 and up read "街 Lv.N".
                return "街 Lv." + town_level.ToString();
            }
        }

        /// <summary>
        /// Nature hexes resolve to the develop master's develop_name (First throws when none
        /// matches), towns to getTownName, plain and road hexes to fixed words, and any other type
        /// to "TEST".
        /// </summary>
        public static string getHexName(HexAbstractData hexData, HexDetailData detailData)
        {
            string result = string.Empty;
            if (hexData.hex_type == HexType.NATURE)
            {
                // detailData must be a HexNatureData here, and a HexTownData for towns, or the
                // cast throws.
                HexNatureData natureData = (HexNatureData)detailData;
                switch (natureData.nature_type)
                {
                    case NatureType.WATER:
                        result = "water";
                        break;
                    case NatureType.FACTORY:
                        result = "factory";
                        break;
                    case NatureType.PLAIN:
                        result = "plain";
                        break;
                    case NatureType.FARM:
                        result = "farm";
                        break;
                }
                result += "NEAR: " + natureData.near_town_level.ToString() + " ";
                result += " Lv." + natureData.develop_id;
                var master = SolrelioMasterManager.developMasterList.Where(a => a.develop_id == natureData.develop_id).First();
                result = master.develop_name;

                return result;
            }
            else if (hexData.hex_type == HexType.PLAIN)
            {
                return "plain";
            }
            else if (hexData.hex_type == HexType.ROAD)
            {
                return "road";
            }
            else if (hexData.hex_type == HexType.TOWN)
            {
                HexTownData townData = (HexTownData)detailData;
                result = HexLoggic.getTownName(townData.town_level);

                return result;
            }
            return "TEST";

        }

        public static int getDistance(Vector2 from, Vector2 to)
        {
            int result = 0;
            // Rings 0 to 9 are checked, and since no two rings share an offset the match sets
            // result once, e.g. (0,0) to (1,1) is 2; targets 10 or more steps away return 0, the
            // same as when from equals to.
            for (int i = 0; i < 10; i++)
            {
                List<Vector2> rDestinationDistanceXY = HexLoggic.getDirectionsSkip(i);

                foreach (Vector2 direction in rDestinationDistanceXY)
                {
                    Vector2 newVec = direction + from;
                    if ((int)newVec.x == (int)to.x && (int)newVec.y == (int)to.y)
                    {
                        result = i;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the ring of 6 × skip offsets that lie exactly skip steps from the origin: the six
        /// corners first, then, for each i from 1 to skip-1, one cell along each edge. skip 0 gives
        /// only (0,0); skip 2 adds (1,1), (2,-1), (1,-2), (-1,-1), (-2,1) and (-1,2) after the
        /// corners.
        /// </summary>
        static List<Vector2> getDirectionsSkip(int skip)
        {
            List<Vector2> result = new List<Vector2>();
            if (skip == 0)
            {
                result.Add(Vector2.zero);
                return result;
            }

            Vector2 N = new Vector2(0, 1) * skip;
            Vector2 NW = new Vector2(-1, 1) * skip;
            Vector2 SE = new Vector2(1, 0) * skip;
            Vector2 W = new Vector2(-1, 0) * skip;
            Vector2 NE = new Vector2(1, -1) * skip;
            Vector2 S = new Vector2(0, -1) * skip;
            result.Add(N);
            result.Add(NW);
            result.Add(SE);
            result.Add(W);
            result.Add(NE);
            result.Add(S);
            for (int i = 1; i < skip; i++)
            {
                result.Add(N + new Vector2(i, -i));
                result.Add(SE + new Vector2(0, -i));
                result.Add(NE + new Vector2(-i, 0));
                result.Add(S + new Vector2(-i, i));
                result.Add(W + new Vector2(0, i));
                result.Add(NW + new Vector2(i, 0));
            }
            return result;
        }
    }
}
