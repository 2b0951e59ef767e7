/*
 * Stand-in for the 2D IK solver component that the avatar scripts point at their targets: it
 * holds the target and the flip that View.Character, RigMap and WeaponMapper set; no bones move.
 */
using UnityEngine;

public class SimpleCCD : MonoBehaviour
{
    public Transform target;
    public bool isFlipped;
}
