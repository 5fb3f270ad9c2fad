// Stand-in for Unity's UI and events (not Unity's code): plain holders of what the screen shows;
// nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// This gives null when the transform is not a RectTransform; Unity's Graphic requires a
        /// RectTransform on its object.
        /// </summary>
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}
