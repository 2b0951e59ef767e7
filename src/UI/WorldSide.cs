/*
 * On each LocationChanged event, finds the scene LocationBorder whose type matches Type and shows
 * its direction, or clears the text when none exists. The found border is kept in Border.
 */
using System;
using System.Linq;
using MessageSystem;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
    public class WorldSide : MessagingBehaviour {

        public LocationBorder.Type Type;
        public LocationBorder Border;
        public Text Text;

        [Subscribe]
        public void OnLocationChange(Controller.Game.Event e) {
            if (e != Controller.Game.Event.LocationChanged || Text == null) {
                return;
            }

            // Every change searches all active borders again; the first match in FindObjectsOfType
            // order wins.
            Border = FindObjectsOfType<LocationBorder>().ToList().Find(b => b.type == Type);
            
            if (Border != null) {
                Text.text = Border.direction.ToString();
            }
            else {
                Text.text = string.Empty;
            }
        }
        
    }
}
