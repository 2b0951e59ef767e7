/*
 * On click, opens a dialog under the given parent with the preset text. The dialog's submit and
 * cancel are forwarded to this component's own events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UI
{
    public class ActionWithDialog : MonoBehaviour, IPointerClickHandler
    {
        public Dialog Dialog;
        public RectTransform Parent;
        public string Text;
        public UnityEvent OnSubmit;
        public UnityEvent OnCancel;

        public void OnPointerClick(PointerEventData eventData)
        {
            var instance = Instantiate(Dialog, Parent);
            instance.SetText(Text);
            // Each click makes a new dialog instance with its own listeners.
            instance.OnSubmit.AddListener(OnSubmit.Invoke);
            instance.OnCancel.AddListener(OnCancel.Invoke);
        }
    }
}
