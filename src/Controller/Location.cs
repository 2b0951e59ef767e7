/*
 * Runs the closing waves and zone damage. The constructor starts two coroutines on the Game
 * component: one closes sectors every waveTime seconds, the other hurts characters in closed
 * sectors every second. Both loops stop once End sets state, which is checked after each wait.
 */
using System.Collections;
using System.Linq;
using Model;
using UnityEngine;

namespace Controller
{
  public class Location
  {
    public enum State
    {
      Closing, 
      End
    }
    
    public State state = State.Closing;

    public float LastCloseTime;
    public int wave;

    public Location(Game ctx)
    {
      LastCloseTime = Time.time;
      ctx.StartCoroutine(CloseFlow());
      ctx.StartCoroutine(DamageFlow());
      MessageSystem.MessageManager.Dispatch(Game.Event.LocationChanged);
    }

    public IEnumerator CloseFlow()
    {
      while (state != State.End)
      {
        yield return new WaitForSeconds(Game.Instance.waveTime);
        if (state == State.End) yield break;
        Close();
      }
    }

    /// <summary>
    /// Closes the sectors warned in the last wave, then warns this wave's count while more than one
    /// sector is still open. For example, with {2,3}, wave 0 warns 2, wave 1 warns 3, and later
    /// waves warn none.
    /// </summary>
    public void Close()
    {
      LastCloseTime = Time.time;
      
      var map = Game.Instance.GameModel.Map;
      map.CloseWarningSectors();
      var opens = Game.Instance.GameModel.Map.Sectors.Where(s => s.state == Sector.State.Open).ToList();
      var sectorsToClose = Game.Instance.sectorsToCloseByWave;
      var ssc = sectorsToClose.Length > wave ? sectorsToClose[wave] : 0;
      if (ssc > 0 && opens.Count > 1) {        
        map.SetWarningForSectors(ssc);        
      }
      MessageSystem.MessageManager.Dispatch(Game.Event.LocationChanged);
      wave++;
    }

    public IEnumerator DamageFlow()
    {
      while (state != State.End)
      {
        yield return new WaitForSeconds(1);
        if (state == State.End) yield break;
        Damage();
      }
    }

    /// <summary>
    /// Each living character in a Closed sector loses 5 hp per tick, and the player also gets a
    /// SectorDamageReceived message.
    /// </summary>
    public void Damage()
    {
      var characters = Model.Game.instance.Characters.ToList();
      foreach (var character in characters)
      {
        if (character.hp <= 0)
        {
          continue;
        }

        var sector = Model.Game.instance.Map.Sectors.Find(s => s.id == character.sector);
        if (sector.state != Sector.State.Closed)
        {
          continue;
        }

        character.Suffer(5);

        if (character.isPlayer)
        {
          MessageSystem.MessageManager.Dispatch(Player.Event.SectorDamageReceived);
        }
      }
    }

    public void End()
    {
      state = State.End;
    }
  }
}
