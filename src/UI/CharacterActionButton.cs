/*
 * Dispatches this button as a message to request a character action. An ordinary button sends it
 * once per click. A continuous button sends it on press and then every frame until release.
 */
using static Controller.Player;
using MessageSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class CharacterActionButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public ActionType type;
        public bool isContinious;

        private bool isActive;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (isContinious)
            {
                isActive = true;
                // The press dispatches at once, so the action starts in the same frame, before the
                // next Update.
                MessageManager.Dispatch(this);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Release only clears the flag; no dispatch is made on release.
            isActive = false;
        }

        public void Update()
        {
            if (isContinious && isActive)
            {
                MessageManager.Dispatch(this);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isContinious)
            {
                MessageManager.Dispatch(this);
            }
        }
    }
}
