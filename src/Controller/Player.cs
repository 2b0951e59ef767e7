/*
 * Turns UI and gamepad messages into actions on the human player's character. The handlers receive
 * messages through the bus because the base constructor subscribes every [Subscribe] method.
 * Buttons and pad input are ignored while the character is dead or within 5 seconds of birth.
 * Sector links, the fire field and pickups skip those checks.
 */
using System;
using MessageSystem;
using Model;
using UI;
using UnityEngine;
using View;
using LocationLink = View.LocationLink;

namespace Controller
{
  public class Player : MessagingClass
  {
    public enum ActionType
    {
      Left,
      Right,
      Sit,
      Stand,
      Lay,
      ChangeWeapon,
      Heal,
      Reload
    }
    
    public enum Event
    {
      SectorDamageReceived
    }
    
    /// <summary>
    /// Looked up lazily and cached once found; it stays null until the model contains a player
    /// character.
    /// </summary>
    public Model.Character player
    {
      get
      {
        if (_player != null)
        {
          return _player;
        }

        _player = Game.Instance.GameModel.Characters.Find(c => c.isPlayer);
        return _player;
      }
    }

    private Model.Character _player = null;

    [Subscribe]
    public void OnAction(CharacterActionButton button)
    {
      if (player == null || player.hp <= 0)
      {
        return;
      }
      
      if (Time.time - 5 < player.birthTime) {
        return;
      }
      
      switch (button.type)
      {
        case ActionType.Left:
          player.MoveLeft();
          break;
        case ActionType.Right:
          player.MoveRight();
          break;
        // Sit, Stand and Lay are accepted but do nothing.
        case ActionType.Sit:
          break;
        case ActionType.Stand:
          break;
        case ActionType.Lay:
          break;
        case ActionType.ChangeWeapon:
          player.ChangeActiveWeaponSlot();
          break;
        case ActionType.Heal:
          player.Heal();
          break;
        case ActionType.Reload:
          player.Reload();
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    [Subscribe]
    public void OnLocationLinkActivation(LocationLink link)
    {
      if (player != null)
      {
        var sector = Game.Instance.GetCurrentSector();
        if (sector == null)
        {
          return;
        }

        switch (link.type)
        {
          // Left and Right step the id by one within columns 0 to 3 and place the player at 0.95
          // or 0.05, the edge next to the sector just left. Center adds 4 to the id when y is even
          // and subtracts 4 when y is odd; for example, id 2 with y 0 goes to 6. Concrete uses the
          // link's own target and position.
          case LocationLink.Type.Left:
            if (sector.x > 0)
            {
              player.ChangeSector(sector.id - 1, 0.95f);
            }
            break;
          case LocationLink.Type.Center:
            if (sector.y % 2 == 0)
            {
              player.ChangeSector(sector.id + 4, 0.5f);
            }
            else
            {
              player.ChangeSector(sector.id - 4, 0.5f);
            }
            break;
          case LocationLink.Type.Right:
            if (sector.x < 3)
            {
              player.ChangeSector(sector.id + 1, 0.05f);
            }
            break;
          case LocationLink.Type.Concrete:
            player.ChangeSector(link.LocationId, link.Position);
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    [Subscribe]
    public void OnFireFieldChanged(UI.FireField source)
    {
      if (player == null)
      {
        return;
      }
      
      if (source.Active)
      {
        // The zero direction makes Game.Shoot aim from the weapon origin toward this point.
        player.Shoot(source.position, Vector3.zero);
      }
    }

    [Subscribe]
    public void OnGamepadChange(Pad pad)
    {
      if (player == null || player.hp <= 0)
      {
        return;
      }
      
      if (Time.time - 5 < player.birthTime) {
        return;
      }
      
      switch (pad.type)
      {
        case Pad.Type.Direction:
          // Facing always follows the stick, but a shot fires only past a magnitude of 0.3, along
          // the stick direction.
          player.SetDirection(pad.Value);
          if (pad.Value.magnitude > 0.3)
          {
            player.Shoot(Vector3.zero, pad.Value);
          }
          break;
        case Pad.Type.Movement:
          // An x of zero counts as left.
          if (pad.Value.x > 0)
          {
            player.MoveRight();
          }
          else
          {
            player.MoveLeft();
          }
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    [Subscribe]
    public void OnInventoryItemPick(UI.InventoryItem item)
    {
      Debug.Log("OnInventoryItemPick " + item);
      // Reads the item at the UI's index. The source inventory is passed to PickupItem, while Bot
      // passes null.
      var inventoryItem = item.lootbox.lootbox.inventory.GetItem(item.index);
      if (inventoryItem != null)
      {
        player.PickupItem(inventoryItem, item.lootbox.lootbox.inventory);
      }
    }
  }
}
