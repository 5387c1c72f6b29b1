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

        /// <summary>
        /// Only stores the object in this stub; Unity also sends deselect and select events to the
        /// old and new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        // An arrow key down this frame moves the selection along the selected Selectable's navigation.
        void Update()
        {
            if (current != this || selected == null) return;
            var from = selected.GetComponent<UI.Selectable>();
            if (from == null) return;
            var to = Input.GetKeyDown(KeyCode.UpArrow) ? from.FindSelectableOnUp() : Input.GetKeyDown(KeyCode.DownArrow) ? from.FindSelectableOnDown()
                : Input.GetKeyDown(KeyCode.LeftArrow) ? from.FindSelectableOnLeft() : Input.GetKeyDown(KeyCode.RightArrow) ? from.FindSelectableOnRight() : null;
            if (to != null && to.IsActive()) SetSelectedGameObject(to.gameObject);
        }
    }
}
