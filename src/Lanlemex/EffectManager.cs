/*
 * Hands out effect objects assigned to this component, picked by name or by level.
 */
using UnityEngine;

namespace Lanlemex
{
    public class EffectManager : ManagerBase<EffectManager>
    {
        public GameObject levelup01;
        public GameObject levelup02;
        public GameObject levelup03;

        public GameObject item_get;

        private void Awake()
        {
        }

        /// <summary>
        /// Only "item_get" is recognised; any other name returns null.
        /// </summary>
        public GameObject getEffect(string _name)
        {
            switch (_name)
            {
                case "item_get":
                    return item_get;
            }

            return null;
        }

        /// <summary>
        /// Levels 3 and 2 get their own objects; every other value, e.g. 0 or 7, falls through to
        /// levelup01.
        /// </summary>
        public GameObject getLevelUpEffect(int _level)
        {
            switch (_level)
            {
                case 3:
                    return levelup03;
                case 2:
                    return levelup02;
                default:
                case 1:
                    return levelup01;
            }
        }
    }
}
