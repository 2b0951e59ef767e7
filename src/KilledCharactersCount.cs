/*
 * Shows the player character's kill count in a UI text on each Character change message, ignoring
 * changes to other characters.
 */
using MessageSystem;
using Model;
using UnityEngine.UI;

public class KilledCharactersCount : MessagingBehaviour
{
    public Text Text;

    [Subscribe]
    public void OnCharacterChanged(Character character)
    {
        if (Text == null || !character.isPlayer)
        {
            return;
        }
        Text.text = character.killed.ToString();
    }
}
