/*
 * Builds a maze over the hex cell coordinates, stepping in four grid directions. makeItemList
 * copies every cell into an Item with type 9 and opens only the origin. anahori then carves
 * repeatedly from a random open cell with even coordinates, two cells at a time, marking carved
 * cells type 1. Carving stops once getCountAlone finds no cell without a type 1 neighbour.
 * MapLoggic reads type 1 as a passage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solrelio
{
    public class MazeLoggic : MonoBehaviour
    {

        /// <summary>
        /// リストを作成
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        public static List<Item> makeItemList(List<HexAbstractData> dataList)
        {
            List<Item> result = new List<Item>();

            foreach (HexAbstractData hexData in dataList)
            {
                Item item = new Item();
                item.x = hexData.x;
                item.y = hexData.y;

                item.type = 9;

                // Only the origin starts OPEN, so the first carve starts there. If dataList has no
                // (0,0) cell, anahori finds no root and returns without carving.
                if (item.x == 0 && item.y == 0)
                {
                    item.status = Item.Status.OPEN;
                }

                result.Add(item);
            }

            anahori(result);

            return result;
        }

        private static int getCountAlone(List<Item> list)
        {

            int count = 0;

            List<Item> list_filter = list.Where(a => a.type == 9).ToList();

            Vector2[] directions = makeDirections();

            // Counts cells in the whole list that have no orthogonal neighbour of type 1, whether
            // or not the cell is a passage itself. Carving continues while this is above zero.
            foreach (Item item in list)
            {
                bool alone = false;
                foreach (Vector2 dir in directions)
                {
                    Item find_item =
                        list.Where(
                            a => (a.x == item.x + (int)(dir.x)) &&
                                 (a.y == item.y + (int)(dir.y))
                        ).FirstOrDefault();

                    if (find_item != null && find_item.type == 1)
                    {
                        alone = true;
                        break;
                    }

                }

                if (!alone)
                {
                    count++;
                }
            }

            return count;
        }

        private static void anahori(List<Item> list)
        {
            // Only OPEN cells whose x and y are both even can be a root. Carved passages therefore
            // join even cells through the odd cell between them.
            List<Item> rateList =
                list.Where(
                            a => (a.status == Item.Status.OPEN) && 
                                 Mathf.Abs(a.x) % 2 == 0 && 
                                 Mathf.Abs(a.y) % 2 == 0
                    ).ToList();

            if (rateList.Count == 0)
            {
                return;
            }

            //スタート地点を決める
            int rnd = Random.Range(0, rateList.Count);
            Item root = rateList[rnd];

            Vector2[] directions = makeDirections();

            bool closeFlag = false;

            //方向に伸ばしてみる
            foreach (Vector2 dir in directions)
            {
                // Directions are tried in the fixed order (0,1), (1,0), (0,-1), (-1,0). The first
                // one whose target two steps away exists and is not type 1 is carved. From (0,0),
                // (0,1) gives target (0,2) and between cell (0,1).
                int findX = root.x + (int)(dir.x) * 2;
                int findY = root.y + (int)(dir.y) * 2;

                Item target =
                    list.Where(a => (a.x == findX) && (a.y == findY)).FirstOrDefault();

                if(target == null || target.type == 1)
                {
                    continue;
                }

                //通路に変更
                target.type = 1;
                target.status = Item.Status.OPEN;

                int between_x = root.x + (int)(dir.x);
                int between_y = root.y + (int)(dir.y);

                Item between =
                    list.Where(a => (a.x == between_x) && (a.y == between_y)).FirstOrDefault();

                //通路に変更
                between.type = 1;
                between.status = Item.Status.OPEN;

                //伸ばしたらcloseな場所
                closeFlag = true;
                break;
            }

            //行き止まりは閉鎖する
            if (closeFlag == false)
            {
                // A root that cannot extend in any direction becomes CLOSE and is never chosen
                // again. Each call therefore either carves one step or retires one root.
                root.status = Item.Status.CLOSE;
            }

            //さらにアナを掘る
            int count = getCountAlone(list);

            if (count > 0)
            {
                // The recursion goes one level deeper for each carve or retired root.
                anahori(list);
            }
        }

        private static Vector2[] makeDirections()
        {
            Vector2[] directions =
            {
                    new Vector2(0, 1),
                    new Vector2(1, 0),
                    new Vector2(0, -1),
                    new Vector2(-1, 0)
                };

            return directions;
        }

        public class Item
        {
            public int x = 0;
            public int y = 0;

            public int type = 0;

            public Status status = Status.NONE;
            public enum Status
            {
                NONE = 0,
                OPEN = 1,
                CLOSE = 2,
            }
        }

    }
}
