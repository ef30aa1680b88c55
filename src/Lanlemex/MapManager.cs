/*
 * Builds one game object per hex record in DatabaseManager's hex list, places all of them under a
 * single parent, and keeps them in a list for lookup and highlighting. init must run before
 * getHexObjectList or highlight return anything. destroyHexObjectList destroys the parent, which
 * also removes its children, and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanlemex;

namespace Lanlemex
{
    public class MapManager : ManagerBase<MapManager>
    {
        // マップデータ
        private GameObject parent;
        private List<GameObject> hexObjectList = new List<GameObject>();
        // マップテーブル
        public void init()
        {
            List<HexAbstractData> hexDataList = DatabaseManager.i.hexDataList;
            List<GameObject> createdHexObjectList = new List<GameObject>();
            parent = new GameObject("HEX_OBJECT_LIST");
            foreach(HexAbstractData hexData in hexDataList)
            {
                GameObject hexObject = _createHexObject(hexData);
                hexObject.transform.SetParent(parent.transform, false);
                createdHexObjectList.Add(hexObject);
            }
            // The stored list is replaced only after every hex object has been built.
            hexObjectList = createdHexObjectList;
        }

        public List<GameObject> getHexObjectList()
        {
            // Returns the stored list itself, not a copy.
            return hexObjectList;
        }

        public void highlight(List<GameObject> list)
        {
            foreach (GameObject hexObject in hexObjectList)
            {
                // Matches by reference, so only objects from this manager's list are highlighted.
                // Every hex not in the given list is switched off, and an empty list clears all
                // highlights.
                if (list.Exists(a => (a == hexObject)))
                {
                    hexObject.GetComponent<HexRenderer>().highright(true);
                }
                else
                {
                    hexObject.GetComponent<HexRenderer>().highright(false);
                }
            }
        }

        public void destroyHexObjectList()
        {
            // Assigns a new list instead of clearing the old one, so a list obtained earlier from
            // getHexObjectList keeps its entries.
            hexObjectList = new List<GameObject>();
            // Unity destroys the parent at the end of the frame, and its hex children go with it.
            Object.Destroy(parent);
        }

        private GameObject _createHexObject(HexAbstractData hexData)
        {
            // A hex at x 2, y 3 is named "HEX_2_3_".
            GameObject hexObject = new GameObject("HEX_" + hexData.x + "_" + hexData.y + "_");
            hexObject.transform.localScale = Vector2.one;
            // Map coordinates are turned into a world position by HexLogic.
            hexObject.transform.position   = HexLogic.toWorldPosition(new Vector2(hexData.x, hexData.y));
            BoxCollider2D boxCollider = hexObject.AddComponent<BoxCollider2D>();
            // The collider is 1.5 units square.
            boxCollider.size = Vector2.one * 1.5f;
            // The Hex component is set up with the data first, and both renderers are then set up
            // and drawn.
            Hex hex           = hexObject.AddComponent<Hex>();
            hex.init(hexData);
            HexRenderer hexRenderer =  hexObject.AddComponent<HexRenderer>();
            hexRenderer.init();
            hexRenderer.render();
            HexConnectRenderer hexConnectRenderer =  hexObject.AddComponent<HexConnectRenderer>();
            hexConnectRenderer.init();
            hexConnectRenderer.render();
            return hexObject;
        }
    }
}
