/*
 * Static helpers for hex development: one picks which develop masters a nature hex can move to
 * next, the other encodes which of a hex's six neighbours link to roads. Both scan lists with LINQ
 * and keep no state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solrelio
{
    public class DevelopLoggic : MonoBehaviour {
        public static List<DevelopMaster> getCanDevlopMasterList(HexNatureData natureData, List<DevelopMaster> masterList)
        {
            List<DevelopMaster> list = new List<DevelopMaster>();
            // Candidates must share the hex's nature type, be creatable at exactly its
            // near_town_level (which must be above 0) and differ from its current develop_id; when
            // none fit, an empty list comes back.
            List<DevelopMaster> _list = masterList.Where(a => a.nature_type == natureData.nature_type && a.creatable_town_level == natureData.near_town_level && a.creatable_town_level > 0 && a.develop_id != natureData.develop_id).ToList();
            // The level-0 entry for the nature type is read from
            // SolrelioMasterManager.developMasterList, not masterList, and must exist, since its
            // develop_id is read without a check.
            DevelopMaster lv0Master = SolrelioMasterManager.developMasterList.Where(a => a.nature_type == natureData.nature_type && a.creatable_town_level == 0).FirstOrDefault();

            bool isLv0Nature = false;
            if (natureData.develop_id == lv0Master.develop_id) {
                isLv0Nature = true;
            }
            // A hex still at its level-0 development accepts only root candidates with no
            // parent_develop_id; otherwise only direct children of its current develop_id qualify.
            foreach (DevelopMaster master in _list)
            {
                if (isLv0Nature)
                {
                    if (string.IsNullOrEmpty(master.parent_develop_id)) {
                        list.Add(master);
                    }
                } else {
                    if (master.parent_develop_id == natureData.develop_id) {
                        list.Add(master);
                    }
                }
            }
            return list;
        }

        public static string getRoadSpriteName(GameObject hexObject, List<GameObject> arroundList)
        {
            string result = string.Empty;
            HexAbstractData hexData = hexObject.GetComponent<Solrelio.HexModule.Hex>().hexData;
            Vector2 direction = new Vector2();
            // One output character per offset, in this order: '1' when that neighbour is a road,
            // town or monument, '0' when it is absent or anything else, e.g. roads only at (0,1)
            // and (0,-1) give "010010".
            Vector2[] directions = new Vector2[] { new Vector2(-1, 1), new Vector2(0, 1), new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1), new Vector2(-1, 0) };
            foreach (Vector2 _direction in directions)
            {
                int x = hexData.x + (int)_direction.x;
                int y = hexData.y + (int)_direction.y;
                GameObject o = arroundList.Where(a => a.GetComponent<Solrelio.HexModule.Hex>().hexData.x == x && a.GetComponent<Solrelio.HexModule.Hex>().hexData.y == y).FirstOrDefault();

                string current = "0";
                if (o != null)
                {
                    HexAbstractData _data = o.GetComponent<Solrelio.HexModule.Hex>().hexData;
                    if (_data.hex_type == HexType.ROAD || _data.hex_type == HexType.TOWN || _data.hex_type ==HexType.MONUMENT) {
                        current = "1";
                    }
                }

                result += current;
            }
            return result;
        }
    }
}
