// Stand-in of UnityEngine.UI and UnityEngine.Events: the UI components hold their values; nothing
// is drawn.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Only AddListener and Invoke exist here; Unity's UnityEvent can also remove listeners.
    /// </summary>
    public class UnityEvent
    {
        event UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public sealed class Text : Graphic
    {
        public string text = "";
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public sealed class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public sealed class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;
    }
}
