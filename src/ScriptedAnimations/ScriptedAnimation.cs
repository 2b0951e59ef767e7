/*
 * Plays a sequence of eased value tweens in a coroutine and reports progress through Unity events:
 * the value each frame, the index of each finished step, and the end of the run. Each step eases
 * from Start to End over Duration seconds of game time. When the last step is done, the value is
 * reset to InitialValue.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using static Utils;

namespace ScriptedAnimations
{
    public class ScriptedAnimation : MonoBehaviour
    {
        public float InitialValue;
        public UnityEventFloat OnValueChange;
        public UnityEventInt OnStepComplete;
        public UnityEvent OnComplete;
        public Step[] Steps;
        private Coroutine Running;

        [ContextMenu("Run")]
        public void Run()
        {
            // Restarting stops any run in progress, so two coroutines never drive the value at
            // once.
            if (Running != null)
            {
                StopCoroutine(Running);
            }
            Running = StartCoroutine(Flow());
        }

        private IEnumerator Flow()
        {
            int stepIdx = 0;
            float stepStartTime = Time.time;
            while (stepIdx < Steps.Length)
            {
                var time = Time.time;
                var step = Steps[stepIdx];
                // When a step finishes, its index is reported and the loop moves to the next step
                // in the same frame, without yielding.
                if (stepStartTime + step.Duration <= time)
                {
                    OnStepComplete.Invoke(stepIdx);
                    stepIdx++;
                    stepStartTime = Time.time;
                }
                else
                {
                    // Phase runs from 0 to 1; with a Duration of 2 and 0.5 s elapsed, the phase is
                    // 0.25.
                    var phase = (time - stepStartTime) / step.Duration;
                    var val = EasingFunctions.GetEasingFunction(step.Easing)(step.Start, step.End, phase);
                    OnValueChange.Invoke(val);
                    yield return null;
                }
            }

            // After the last step, the value goes back to InitialValue instead of staying at the
            // last End.
            OnValueChange.Invoke(InitialValue);
            OnComplete.Invoke();
            Running = null;
        }

        [Serializable]
        public class Step
        {
            public EasingFunctions.Ease Easing;
            public float Duration;
            public float Start;
            public float End;
        }
    }
}
