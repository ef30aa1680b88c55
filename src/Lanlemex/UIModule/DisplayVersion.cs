/*
 * Writes the bundle version, wrapped in the inspector's prefix and suffix, into this object's Text
 * on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanlemex.UIModule
{
    public class DisplayVersion : MonoBehaviour
    {
        public string prefix = string.Empty;
        public string suffix = string.Empty;

        void Awake()
        {
            Text text = transform.GetComponent<Text>();
            text.text = prefix + Define.BUNDLE_VERSION + suffix;
        }
    }
}
