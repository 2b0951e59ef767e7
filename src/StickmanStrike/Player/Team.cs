/*
 * The two sides a player can belong to.
 */
namespace StickmanStrike.Player
{
    public enum Team
    {
        Left, Right
    }
}
