/*
 * Marks a computer-controlled player; it adds nothing to the base Player fields.
 */
using UnityEngine;

namespace Assets.Scripts.StickmanStrike.Player
{
    public class Bot : global::StickmanStrike.Player.Player
    {
    }
}
