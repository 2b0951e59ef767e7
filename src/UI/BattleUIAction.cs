/*
 * Turns a click into a dispatch of the configured battle event, the message that Battle subscribes
 * to.
 */
using MessageSystem;
using UnityEngine.EventSystems;

namespace UI
{
    public class BattleUIAction : UnityEngine.MonoBehaviour, IPointerClickHandler
    {
        public Battle.Event type;

        public void OnPointerClick(PointerEventData eventData)
        {
            MessageManager.Dispatch(type);
        }
    }
}
