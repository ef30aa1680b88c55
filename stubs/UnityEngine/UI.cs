// Stand-in for the engine's UI (UnityEngine.UI): Graphic, Text, Image and Button holding their values so the host
// can show them. Headless: no layout, no raycasts, no drawing.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        string _text = "";
        /// <summary>The engine's built-in font, which the editor gives every new Text.</summary>
        internal static readonly Font BuiltinFont = new Font("Arial");
        public Font font = BuiltinFont;
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;

        public Text() { color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : Graphic
    {

        float _fillAmount = 1f;
        public Sprite sprite;

        /// <summary>Clamped to 0..1 like the engine.</summary>
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }

        /// <summary>For the host: a click as the pointer would make it. Invokes onClick when the button is active,
        /// enabled and interactable; returns whether it did.</summary>
        public bool Click()
        {
            if (destroyed || !isActiveAndEnabled || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }

        /// <summary>interactable, and no enclosing CanvasGroup turns interaction off.</summary>
        bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }
    }
}
