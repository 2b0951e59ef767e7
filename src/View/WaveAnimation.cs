/*
 * Moves an object up and down around its position at Start, by the given amplitude, with one full
 * wave about every 6.28 seconds.
 */
using UnityEngine;

namespace View
{
    public class WaveAnimation : MonoBehaviour
    {
        public Transform t;
        public Vector3 p;
        public float amplitude = 0f;
        // Use this for initialization
        void Start()
        {
            t = transform;
            // The base position is taken only once, so any later move is overwritten in the next
            // frame.
            p = t.position;
        }

        // Update is called once per frame
        void Update()
        {
            t.position = p + Vector3.up * amplitude * Mathf.Sin(Time.time);
        }
    }
}
