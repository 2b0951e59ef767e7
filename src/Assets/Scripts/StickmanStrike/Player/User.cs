/*
 * Marks the user's own player; it adds nothing to the base Player fields.
 */
using UnityEngine;

namespace Assets.Scripts.StickmanStrike.Player
{
    public class User : global::StickmanStrike.Player.Player
    {

    }
}
