using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Lanlemex
{
    /// <summary>
    /// Caches sprites loaded from Resources in a static list shared by all callers, so each path is
    /// loaded once.
    /// </summary>
    public class SpriteFinder : MonoBehaviour
    {
        public static List<_Sprite> spriteList = new List<_Sprite>();
        public class _Sprite
        {
            public string path;
            public Sprite sprite;
        }
        public static Sprite getSprite(string path)
        {
            // Searches the cache in a straight line by exact path.
            _Sprite _sprite = spriteList.FirstOrDefault(a => {return (a.path == path);});
            if(_sprite != null)
            {
                return _sprite.sprite;
            }

            // リソースからスプライトを取得する
            Sprite sprite = Resources.Load<Sprite>(path);
            // A null result from a missing resource is cached too, so later calls return null
            // without loading again.
            _sprite = new _Sprite(){path = path, sprite = sprite};
            spriteList.Add(_sprite);
            return sprite;
        }
    }
}
