// Stand-in for the engine's UI: texts, images, buttons with their shown state, layout groups and
// pointer events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        Material shown;
        public Material material => shown ??= new Material();
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
    }

    /// <summary>Pointer enter, exit, down, up and deselect set the shown state; pressing one selects it and deselects the last.</summary>
    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() => calls.ToList().ForEach(call => call());
        }

        static Button selected;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        bool inside, down;

        public string state => !interactable ? "Disabled" : down ? "Pressed" : inside || selected == this ? "Highlighted" : "Normal";

        public void OnPointerEnter(PointerEventData eventData) => inside = true;
        public void OnPointerExit(PointerEventData eventData) => inside = false;
        public void OnPointerUp(PointerEventData eventData) => down = false;

        public void OnPointerDown(PointerEventData eventData)
        {
            down = true;
            if (selected != this) selected?.OnDeselect(eventData);
            selected = this;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (selected == this) selected = null;
        }

        /// <summary>A tap: clicks only an active, interactable button.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public TextAnchor childAlignment;
        public bool childControlHeight, childControlWidth, childForceExpandHeight, childForceExpandWidth;
        public float spacing;

        /// <summary>Places the active children left to right from the left edge, or centred.</summary>
        internal void Place()
        {
            // Unlike Unity's layout group, padding and the child control and force-expand flags
            // are ignored, and widths come from sizeDelta alone.
            var rect = ((RectTransform)transform).rect;
            var shown = transform.children.Where(c => c.gameObject.activeSelf).Cast<RectTransform>().ToList();
            float total = shown.Sum(c => c.sizeDelta.x) + spacing * Math.Max(0, shown.Count - 1);
            float x = childAlignment == TextAnchor.MiddleCenter ? rect.x + (rect.width - total) / 2 : rect.x;
            foreach (RectTransform child in shown)
            {
                child.localPosition = new Vector3(x + child.pivot.x * child.sizeDelta.x, child.localPosition.y, child.localPosition.z);
                x += child.sizeDelta.x + spacing;
            }
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize, spacing;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
