/*
 * Forwards a float as a uniform vector, so value 2 becomes (2, 2, 2).
 */
using UnityEngine;

namespace ScriptedAnimations.Adaprers
{
    public class FloatToVector3 : MonoBehaviour
    {
        public Utils.UnityEventVector3 Target;

        public void Set(float value)
        {
            Target.Invoke(Vector3.one * value);
        }
    }

}
