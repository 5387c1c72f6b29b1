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

    // Lays out its active children from the upper left in rows as wide as its rect, as Unity's grid layout does.
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; } = Vector2.zero;
        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;

        void LateUpdate()
        {
            var rect = transform as RectTransform;
            float width = rect != null ? rect.sizeDelta.x : 0;
            int columns = System.Math.Max(1, (int)((width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            for (int i = 0, k = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (!child.gameObject.activeSelf) continue;
                child.localPosition = new Vector3((k % columns) * (cellSize.x + spacing.x) + cellSize.x / 2,
                    -(k / columns) * (cellSize.y + spacing.y) - cellSize.y / 2, child.localPosition.z);
                k++;
            }
        }
    }
}
