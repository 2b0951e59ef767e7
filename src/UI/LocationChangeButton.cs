/*
 * Shows a sector-change button when the player stands near an exit of the current sector, and
 * moves the player there on Activate. Setup lists the sectors connected to the player's sector. It
 * orders them by y when there are three neighbours and one sits above and one below; otherwise it
 * orders them by x. ChangeCandidate maps the player's position along the sector to one of those
 * exits: near 0.1 gives the first, near 0.9 gives the last, and near 0.5 gives the middle one when
 * there are three.
 */
using System.Collections.Generic;
using Controller;
using MessageSystem;
using Model;
using System.Linq;
using UnityEngine;

namespace UI
{
    public class LocationChangeButton : MessagingBehaviour
    {
        public List<Sector> NextSectors;
        public GameObject Button;
        public float Distance;

        [Subscribe]
        public void OnLocationChange(Controller.Game.Event e)
        {
            if (e == Controller.Game.Event.LocationChanged)
            {
                Setup();
            }
        }

        [Subscribe]
        public void OnCharacterChanged(Character c)
        {
            if (c.isPlayer)
            {
                var candidate = ChangeCandidate(c);
                // The button is re-evaluated on every player change, so it hides as soon as the
                // player leaves an exit.
                Button.SetActive(candidate != null);
            }
        }

        public void Activate()
        {
            var player = Controller.Game.Instance.Player();
            var map = Controller.Game.Instance.GameModel.Map;
            var candidate = ChangeCandidate(player);
            if (map != null && candidate != null)
            {
                // The entry position in the new sector comes from the map model for this pair of
                // sectors.
                player.ChangeSector(candidate.id, map.PositionOnChangeSector(player.sector, candidate.id));
            }
        }

        public Sector ChangeCandidate(Character player)
        {
            // With no list yet, it builds one but still returns null for this call.
            if (NextSectors == null)
            {
                Setup();
                return null;
            }
            // Distance is the tolerance around each exit; with a Distance of 0.05, position 0.12
            // hits the first exit.
            if (Mathf.Abs(player.position - 0.1f) < Distance && NextSectors.Count > 0)
            {
                return NextSectors[0];
            }
            if (Mathf.Abs(player.position - 0.9f) < Distance && NextSectors.Count > 1)
            {
                // With three neighbours, the far exit is index 2, because index 1 is the middle
                // exit.
                if (NextSectors.Count > 2)
                {
                    return NextSectors[2];
                }
                return NextSectors[1];
            }
            if (Mathf.Abs(player.position - 0.5f) < Distance && NextSectors.Count > 2)
            {
                return NextSectors[1];
            }

            return null;
        }

        private void Setup()
        {
            var player = Controller.Game.Instance != null ? Controller.Game.Instance.Player() : null;
            if (player == null)
            {
                return;
            }
            var map = Controller.Game.Instance.GameModel.Map;
            if (map == null)
            {
                return;
            }
            // current is null if no sector matches the player's sector id.
            var current = map.Sectors.Find(s => s.id == player.sector);
            NextSectors = new List<Sector>();
            var connectedSectors = map.ConnectedSectors(current);
            // In the three-way case, sorting by y puts the neighbour below-index first, the
            // same-row neighbour in the middle, and the other vertical one last.
            if (connectedSectors.Count == 3 && 
                connectedSectors.Find(s => s.y == current.y + 1) != null &&
                connectedSectors.Find(s => s.y == current.y - 1) != null)
            {
                NextSectors = connectedSectors.OrderBy(s => s.y).ToList();
            }
            else
            {
                // Otherwise neighbours are taken left to right by x.
                NextSectors = connectedSectors.OrderBy(s => s.x).ToList();
            }
            
        }
    }
}
