/*
 * Caches prefabs loaded from Resources by path in a static list shared by all callers. A path
 * found in the list is returned after a linear search, without calling Resources.Load again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solrelio
{
    public class PrefabFinder : MonoBehaviour
    {

        public static List<_Prefab> prefabList = new List<_Prefab>();

        /// <summary>
        /// リストに登録がなければ、リソースから作成する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static GameObject getPrefab(string path)
        {
            _Prefab prefab = prefabList.Where(a => a.path == path).FirstOrDefault();

            if(prefab != null)
            {
                return prefab.gameObject;
            }

            // Resources.Load returns null when nothing exists at the path. That null is cached
            // too, so a missing path is never retried.
            GameObject result = Resources.Load<GameObject>(path);

            prefab = new _Prefab();
            prefab.path = path;
            prefab.gameObject = result;

            prefabList.Add(prefab);

            return result;
        }

        public class _Prefab
        {
            public string path;
            public GameObject gameObject;
        }
    }
}
