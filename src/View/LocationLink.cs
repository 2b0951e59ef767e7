/*
 * Marks a link to another location with an id, a position and a link type; Go sends the link
 * itself as a message.
 */
using MessageSystem;
using UnityEngine;

namespace View {


    public class LocationLink : MonoBehaviour
    {
        public enum Type
        {
            Left, Center, Right, Concrete
        }

        [Range(0, 15)]
        public int LocationId;

        public float Position;

        public Type type;

        public void Go()
        {
            MessageManager.Dispatch(this);
        }
    }
}
