// Stand-in for the Unity engine's UI, which is not on this machine: only the members that the
// game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                    call();
            }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>Drags move the content by the pointer's delta; the normalized position runs over
    /// the content's width beyond the view's own.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;

        protected virtual void Start() { }

        public virtual void OnDrag(PointerEventData eventData) => SetContentAnchoredPosition(content.anchoredPosition + eventData.delta);

        protected virtual void SetContentAnchoredPosition(Vector2 position) => content.anchoredPosition = position;

        float scrollWidth => Math.Max(content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x, 1);

        public float horizontalNormalizedPosition
        {
            get => -content.anchoredPosition.x / scrollWidth;
            set => SetContentAnchoredPosition(new Vector2(-value * scrollWidth, content.anchoredPosition.y));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }
}
