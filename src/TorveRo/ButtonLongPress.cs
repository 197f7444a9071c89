/*
 * Fires onLongPress when the pointer stays down on this object for holdTime seconds. Pointer down
 * schedules OnLongPress with Invoke, and pointer up or exit cancels it first.
 */
namespace TorveRo {
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public class ButtonLongPress: MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

        [Tooltip("How long must pointer be down on this object to trigger a long press")]
        [SerializeField] private float holdTime = 1f;

        public UnityEvent onLongPress = new UnityEvent();

        public void OnPointerDown(PointerEventData eventData) {
            // Invoke runs on scaled time, so a time scale of zero stalls the long press; each
            // pointer down schedules another call.
            Invoke(nameof(OnLongPress), holdTime);
        }

        public void OnPointerUp(PointerEventData eventData) {
            CancelInvoke(nameof(OnLongPress));
        }

        public void OnPointerExit(PointerEventData eventData) {
            CancelInvoke(nameof(OnLongPress));
        }

        private void OnLongPress() {
            onLongPress.Invoke();
        }
    }
}
