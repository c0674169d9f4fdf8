// Stand-in for Unity's UI components and pointer events: they hold what is on screen (text, colour,
// input, enabled state, slider value); drawing and touch belong to the host.
namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class LayoutElement : Component
    {
        public float preferredWidth;
        public float preferredHeight;
    }

    public class Selectable : Component
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    /// <summary>value is kept within [minValue, maxValue].</summary>
    public class Slider : Selectable
    {
        float current;
        float min;
        float max = 1;

        public float minValue { get { return min; } set { min = value; this.value = current; } }

        public float maxValue { get { return max; } set { max = value; this.value = current; } }

        public float value
        {
            get { return current; }
            set { current = value < min ? min : value > max ? max : value; }
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;

        /// <summary>
        /// Both methods are empty here; in Unity, Select gives the field focus and
        /// ActivateInputField starts editing its text.
        /// </summary>
        public void Select()
        {
        }

        public void ActivateInputField()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
