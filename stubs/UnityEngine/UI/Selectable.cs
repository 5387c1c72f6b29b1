// Stand-in for Unity's UnityEngine.UI selectables: Selectable with Navigation, Button, Slider.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float val;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get { return val; } set { val = Mathf.Clamp(value, minValue, maxValue); } }
    }
}
