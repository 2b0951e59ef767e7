/*
 * Lets the owner of an inventory report its sector and position, and whether it is a character.
 */
using StickmanStrike.Player;
using UnityEngine;

namespace Model
{

    public interface IInventoryOwner
    {
        int Sector();

        float Position();

        bool IsCharacter();

    }
}
