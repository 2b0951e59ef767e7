/*
 * Holds a player's weapon type, team and stickman view, set in the inspector.
 */
using static Model.Weapon;
using View.Avatar;
using UnityEngine;

namespace StickmanStrike.Player
{
    public class Player : MonoBehaviour
    {
        public WeaponType WeaponType;
        public Team Team;
        public Stickman Character;
    }
}
