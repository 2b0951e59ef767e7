/*
 * Holds a round's current phase in an inspector-visible field; nothing in this class changes it.
 */
using UnityEngine;

namespace Assets.Scripts.StickmanStrike
{
    public class Round : MonoBehaviour
    {
        public enum State
        {
            Init,
            Start,
            Play,
            Over
        }

        public State state;
    }
}
