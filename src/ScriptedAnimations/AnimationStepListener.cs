/*
 * Fires OnTargetStep when OnStepComplete receives the configured TargetStep number; other step
 * numbers are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ScriptedAnimations
{
    public class AnimationStepListener : MonoBehaviour
    {
        public int TargetStep;

        public UnityEvent OnTargetStep;

        public void OnStepComplete(int step)
        {
            if (step == TargetStep)
            {
                OnTargetStep.Invoke();
            }
        }
    }
}
