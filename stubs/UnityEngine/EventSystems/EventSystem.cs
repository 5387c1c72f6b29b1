// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem (selection moved by arrow keys), pointer-click handler.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;

        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get { return selected; } }

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        // An arrow key down this frame moves the selection along the selected Selectable's explicit navigation.
        void Update()
        {
            if (current != this || selected == null) return;
            var from = selected.GetComponent<UI.Selectable>();
            if (from == null) return;
            var nav = from.navigation;
            int key = Input.GetKeyDown(KeyCode.UpArrow) ? 0 : Input.GetKeyDown(KeyCode.DownArrow) ? 1
                : Input.GetKeyDown(KeyCode.LeftArrow) ? 2 : Input.GetKeyDown(KeyCode.RightArrow) ? 3 : -1;
            if (key < 0) return;
            UI.Selectable to = null;
            if (nav.mode == UI.Navigation.Mode.Explicit)
                to = key == 0 ? nav.selectOnUp : key == 1 ? nav.selectOnDown : key == 2 ? nav.selectOnLeft : nav.selectOnRight;
            else if (nav.mode == UI.Navigation.Mode.Automatic)
                to = Nearest(from, key == 0 ? new Vector3(0, 1, 0) : key == 1 ? new Vector3(0, -1, 0) : key == 2 ? new Vector3(-1, 0, 0) : new Vector3(1, 0, 0));
            if (to != null && to.IsActive()) SetSelectedGameObject(to.gameObject);
        }

        // Automatic navigation: the active selectable that lies most nearly and most closely in the direction.
        static UI.Selectable Nearest(UI.Selectable from, Vector3 dir)
        {
            UI.Selectable best = null;
            float bestScore = 0;
            foreach (var s in from.transform.root.GetComponentsInChildren<UI.Selectable>())
            {
                Vector3 d = s.transform.position - from.transform.position;
                float dot = dir.x * d.x + dir.y * d.y;
                float score = dot <= 0 ? 0 : dot / (d.x * d.x + d.y * d.y);
                if (s != from && score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }
    }
}
