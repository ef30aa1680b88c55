/*
 * Caches sprites loaded from Resources by path in a static list shared by all callers. A path
 * found in the list is returned after a linear search, without calling Resources.Load again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solrelio
{
    public class SpriteFinder : MonoBehaviour
    {
        public static List<_Sprite> spriteList = new List<_Sprite>();

        /// <summary>
        /// リストに登録がなければ、リソースから作成する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Sprite getSprite(string path)
        {
            _Sprite sprite = spriteList.Where(a => a.path == path).FirstOrDefault();

            if(sprite != null)
            {
                return sprite.sprite;
            }

            // Resources.Load returns null when no sprite exists at the path. That null is cached
            // too, so a missing path is never retried.
            Sprite result = Resources.Load<Sprite>(path);

            sprite = new _Sprite();
            sprite.path = path;
            sprite.sprite = result;

            spriteList.Add(sprite);

            return result;
        }

        public class _Sprite
        {
            public string path;
            public Sprite sprite;
        }
    }
}
