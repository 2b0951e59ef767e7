/*
 * A debug component that announces a change of itself through the message system from a context
 * menu, and logs whenever a Test change message reaches it.
 */
using UnityEngine;
using MessageSystem;

namespace Assets.Scripts
{
    public class Test : MessagingBehaviour
    {
        [Subscribe]
        public void OnTestChanged(Test obj)
        {
            print(name + " Knows that object " + obj.name + " is changed");
        }

        [ContextMenu("Changed")]
        public void Changed()
        {
            MessageManager.Dispatch<Test>(this);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            print("OnEnable");
        }

    }
}
