/*
 * Holds particle effect prefabs assigned in the inspector, moves them onto the FX sorting layer at
 * Awake, and returns one by name or level.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Solrelio
{
	public class EffectManager : ManagerBase<EffectManager>
	{
		public GameObject levelup01;
		
		public GameObject levelup02;

		public GameObject levelup03;

		public GameObject item_get;

		void Awake ()
		{
			List<GameObject> effects = new List<GameObject>()
			{
				levelup01, levelup02, levelup03, item_get
			};

			foreach (GameObject effect in effects)
			{
				var gc = effect.GetComponent<ParticleSystemRenderer>();
				gc.sortingLayerName = "FX";

				// Only direct children are adjusted; the root itself must have a
				// ParticleSystemRenderer, since gc is used without a check.
				foreach (Transform item in effect.transform)
				{
					var renderer = item.GetComponent<ParticleSystemRenderer>();
					if (null != renderer)
					{
						renderer.sortingLayerName = "FX";
					}
				}
			}
		}

        public GameObject getEffect(string _name)
        {
            switch(_name)
            {
                case "item_get":
                    return item_get;
            }
            return null;
        }

        public GameObject getLevelUpEffect(int _level)
		{
			switch(_level)
			{
				case 3:
					return levelup03;
				case 2:
					return levelup02;
				// Levels other than 2 and 3, such as 0 or 4, get levelup01.
				case 1: default:
					return levelup01;
			}
		}

	}
}
