/*
 * Caches prefabs loaded from Resources in a static list shared by all callers, so each path is
 * loaded once.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Lanlemex
{
    public class PrefabFinder : MonoBehaviour
    {
        public static List<_Prefab> prefabList = new List<_Prefab>();
        /// <summary>
        /// Pairs a resource path with the prefab loaded for it.
        /// </summary>
        public class _Prefab
        {
            public string path;
            public GameObject gameObject;
        }
        public static GameObject getPrefab(string path)
        {
            // Searches the cache in a straight line by exact path.
            _Prefab _prefab = prefabList.FirstOrDefault(a => {return (a.path == path);});
            if(_prefab != null)
            {
                return _prefab.gameObject;
            }

            // リソースからプレハブを取得する
            GameObject gameObject = Resources.Load<GameObject>(path);
            // The result is cached even when Resources.Load finds nothing and returns null, so
            // that path is not tried again.
            _prefab = new _Prefab(){path = path, gameObject = gameObject};
            prefabList.Add(_prefab);
            return gameObject;
        }
    }
}
