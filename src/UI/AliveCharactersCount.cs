/*
 * Refreshes a text with the number of living characters on each Character change message, reading
 * the count from the game model.
 */
using MessageSystem;
using Model;
using UnityEngine.UI;

namespace UI
{
    public class AliveCharactersCount : MessagingBehaviour
    {
        public Text Text;

        [Subscribe]
        public void OnCharacterChanged(Character character)
        {
            if (Text == null || Game.instance == null)
            {
                return;
            }
            Text.text = Game.instance.CharactersAlive.Count.ToString();
        }
    }
}
