/*
 * Turns pointer input on a UI area into aim messages. The field dispatches itself, with Active and
 * a world-space position, on press, drag and release. It also dispatches every frame while held,
 * so listeners keep receiving it without new input.
 */
using MessageSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class FireField : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        public bool Active;
        public Vector3 position;

        public void OnPointerDown(PointerEventData eventData)
        {
            Active = true;
            // The screen point is converted through the main camera.
            position = toWorld(eventData.position);
            Changed();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Release still dispatches, so listeners see Active turn false.
            Active = false;
            Changed();
        }

        public void OnDrag(PointerEventData eventData)
        {
            position = toWorld(eventData.position);
            Changed();
        }

        private void Update()
        {
            if (Active)
            {
                Changed();
            }
        }

        private Vector3 toWorld(Vector2 p)
        {
            return Camera.main.ScreenToWorldPoint(p);
        }

        private void Changed()
        {
            MessageManager.Dispatch(this);
        }
    }
}
