// Stand-in for the Unity engine: UnityEngine.UI controls (Text, Image, Slider, Button) as data.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Unlike Unity's Slider, there is no minValue (the floor is fixed at 0) and no
        /// onValueChanged event when the value changes.
        /// </summary>
        float max = 1, val;
        bool whole;

        public float maxValue { get { return max; } set { max = value; this.value = val; } }
        public bool wholeNumbers { get { return whole; } set { whole = value; this.value = val; } }

        // As Unity: clamped to [0, maxValue], rounded when wholeNumbers.
        public float value
        {
            get { return whole ? Mathf.Round(val) : val; }
            set { float v = Mathf.Clamp(value, 0f, max); val = whole ? Mathf.Round(v) : v; }
        }
    }
}
