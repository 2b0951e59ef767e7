/*
 * Marks a group of spawn points for one team; its capacity is its transform's child count.
 */
using StickmanStrike.Player;
using UnityEngine;

namespace StickmanStrike.Map
{
    public class PositionSet : MonoBehaviour
    {
        public Team Side;
        public Transform[] Positions;
        public int Size => transform.childCount;
    }
}
