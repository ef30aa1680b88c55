/*
 * Plays a burst of one sprite: each combo group's children fly out from the group's center to the
 * layout positions recorded at startup. Awake must run before show, because show reads those
 * cached positions. show hides every group and enables only the one chosen by combo.
 */
using UnityEngine;
using DG.Tweening;

namespace Lanlemex {
    public class IconAnimationRenderer : MonoBehaviour {
        public GameObject[] combos;
        AnimeObj[] objs;
        void Awake() {
            objs = new AnimeObj[combos.Length];
            for (int i = 0; i < combos.Length; i++) {
                AnimeObj anim = new AnimeObj();
                anim.o = combos[i];
                int c = combos[i].transform.childCount;
                anim.positions = new Vector2[c];
                for (int j = 0; j < c; j++) {
                    // Only x and y are kept, so the tween later moves each child to z of zero.
                    anim.positions[j] = combos[i].transform.GetChild(j).localPosition;
                }
                objs[i] = anim;
            }
        }
        public void hide() {
            this.gameObject.SetActive(false);
        }
        public void show(int amount, int combo, Sprite sprite) {
            this.gameObject.SetActive(true);
            foreach (GameObject g in combos) {
                g.SetActive(false);
            }
            // combo is 1-based: combo 1 selects combos[0].
            var o = combos[combo - 1];
            o.SetActive(true);
            var positions = objs[combo - 1].positions;
            int k = 0;
            foreach(Transform g in o.transform) {
                // Each child starts at the center, so every call replays the full spread.
                g.transform.localPosition = Vector2.zero;
                g.transform.DOLocalMove(positions[k], 0.3f);
                g.GetComponent<SpriteRenderer>().sprite = sprite;
                g.GetComponent<SpriteRenderer>().sortingLayerName = "FX";
                k++;
            }
        }
        class AnimeObj {
            public GameObject o;
            public Vector2[] positions;
        }
    }
}
