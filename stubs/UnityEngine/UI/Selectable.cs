// Stand-in for Unity's UnityEngine.UI selectables: Selectable with Navigation (explicit and automatic), Button, Slider.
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
        public bool interactable { get; set; } = true;

        public Selectable FindSelectableOnUp() { return Find(navigation.selectOnUp, Navigation.Mode.Vertical, new Vector3(0, 1, 0)); }
        public Selectable FindSelectableOnDown() { return Find(navigation.selectOnDown, Navigation.Mode.Vertical, new Vector3(0, -1, 0)); }
        public Selectable FindSelectableOnLeft() { return Find(navigation.selectOnLeft, Navigation.Mode.Horizontal, new Vector3(-1, 0, 0)); }
        public Selectable FindSelectableOnRight() { return Find(navigation.selectOnRight, Navigation.Mode.Horizontal, new Vector3(1, 0, 0)); }

        // Explicit navigation gives its link; automatic, the active selectable that lies most nearly and most closely in
        // the direction, passing over those not interactable or whose navigation is None, as Unity does.
        Selectable Find(Selectable link, Navigation.Mode axis, Vector3 dir)
        {
            if (navigation.mode == Navigation.Mode.Explicit) return link;
            if ((navigation.mode & axis) == 0) return null;
            Selectable best = null;
            float bestScore = 0;
            // Candidates here come only from the hierarchy under this object's root, while Unity
            // weighs every active selectable.
            foreach (var s in transform.root.GetComponentsInChildren<Selectable>())
            {
                if (s == this || !s.interactable || s.navigation.mode == Navigation.Mode.None) continue;
                // Offsets run between transform positions and ignore z and rotation, whereas Unity
                // measures from this rect's edge to each candidate's rect centre.
                Vector3 d = s.transform.position - transform.position;
                float dot = dir.x * d.x + dir.y * d.y;
                float score = dot <= 0 ? 0 : dot / (d.x * d.x + d.y * d.y);
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }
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
