// Stand-in for Unity's UnityEngine.UI graphics and layout: Graphic, Text, Image, GridLayoutGroup (no drawing).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic { }

    // Cell size and spacing as set; children are not laid out.
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; } = Vector2.zero;
        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
    }
}
