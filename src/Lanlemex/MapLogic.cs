/*
 * Builds the map's cell list from every ring offset between distance 0 and MAP_SIZE-1; a MAP_SIZE
 * of 3 yields 19 cells.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanlemex
{
    public class MapLogic : MonoBehaviour
    {

        public static List<HexAbstractData> makeHexAbstractDataList()
        {
            List<HexAbstractData> result = new List<HexAbstractData>();
        
            int size = Define.MAP_SIZE;
            List<Vector2> dirs = HexLogic.getDirections(0,size - 1);
            foreach (Vector2 d in dirs)
            {
                HexAbstractData data = new HexAbstractData();
                data.x = (int)d.x;
                data.y = (int)d.y;
                if (canSet(size, data.x, data.y))
                {
                    result.Add(data);
                }
            }
            return result;
        }

        /*- ます目への規則 -*/
        private static bool canSet(int size, int x, int y)
        {
            return true;
        }


     
    }
}
