/*
 * Shows a pulsing white highlight over a set of hex tiles and removes it again: show adds overlays
 * and hide destroys all of them.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace Solrelio.MapModule {
    public class HexLightupManager : MonoBehaviour {
        /// <summary>
        /// Peak alpha of the pulse. Each overlay fades from 0 to this value over one second and
        /// back, repeating without end.
        /// </summary>
        static float MAX_LIGHT = 0.5f;
        List<GameObject> lightupList = new List<GameObject>();

        public void show(List<GameObject> hexObjectList){
            foreach(GameObject hexObject in hexObjectList){
                GameObject gameObject = new GameObject("HEX_LIGHTUP");
                gameObject.transform.position = hexObject.transform.position + HexLoggic.getHexSpritePosition();
                SpriteRenderer sr = gameObject.AddComponent<SpriteRenderer>();
                sr.sprite = SpriteFinder.getSprite("Image/Cover/Other/white");
                sr.sortingLayerName = "OnTheHex";
                Color color = Color.white;
                color.a = 0;
                sr.color = color;

                sr.DOFade(MAX_LIGHT, 1).SetLoops(-1, LoopType.Yoyo);

                // Overlays are tracked so hide can destroy them. Calling show again without hide
                // stacks more overlays on top.
                lightupList.Add(gameObject);
            }
        }

        public void hide(){
            lightupList.ForEach(a=>{
                Destroy(a);
            });
            lightupList = new List<GameObject>();
        }
        
    }
}
