/*
 * A text dialog that fires its submit or cancel event and then destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class Dialog : MonoBehaviour
    {
        public Text Text;
        public UnityEvent OnSubmit;
        public UnityEvent OnCancel;

        public void SetText(string text)
        {
            if (Text != null)
            {
                Text.text = text;
            }
        }

        public void Submit()
        {
            OnSubmit.Invoke();
            Destroy(gameObject);
        }

        public void Cancel()
        {
        Destroy(gameObject);
        // Unity defers Destroy to the end of the frame, so this event still fires after the
        // Destroy call.
        OnCancel.Invoke();
    }

}
}
