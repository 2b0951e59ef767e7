/*
 * Drives a computer-controlled character each frame. Update calls Deside, which upgrades the
 * weapon over time and then either targets the nearest same-sector enemy or patrols. Update then
 * turns the decision flags into movement and a shot. moveDirection is kept between frames.
 */
using System;
using System.Linq;
using Model;
using UnityEngine;

namespace Controller
{
  public class Bot : MonoBehaviour
  {
    public Character character;
    public float MissRadius;
    public float ShootRange;
    public bool IsDesidedToMove = false;
    public float moveDirection;
    public bool IsDesidedToShoot = false;
    public Vector3 shootPoint;

    public int SecondsInWeaponStage = 30;
    public int WeaponStage;
    public Weapon.WeaponType[] WeaponStages;

    /// <summary>
    /// Each time the character's age passes WeaponStage * SecondsInWeaponStage, the stage advances
    /// and a random weapon is given from the first WeaponStage entries. With 30-second stages, the
    /// first pickup offers one type, and past 30 s two types are offered. No weapon is given once
    /// the stage reaches the array length.
    /// </summary>
    public void SetWeapon()
    {
      if (Time.time - character.birthTime > WeaponStage * SecondsInWeaponStage)
      {
        WeaponStage++;
        if (WeaponStage < WeaponStages.Length) {
          var types = WeaponStages.ToList().GetRange(0, WeaponStage);
          character.PickupItem(new InventoryItem(InventoryItem.Type.Weapon, Utils.RandomElement(types), 0, false), null);
        }
      }
    }

    public void Deside()
    {
      // Nothing is decided in the first 5 seconds after birth, so the first weapon arrives at
      // about 5 s.
      if (Time.time - 5 < character.birthTime) {
        return;
      }
      IsDesidedToMove = false;
      IsDesidedToShoot = false;

      if (character == null || !character.IsAlive())
      {
        return;
      }
      SetWeapon();
		
      var pos = View.Location.modelPositionToWorld(character.position, character.sector);
      var enemies = Model.Game.instance.CharactersAlive
        .Where(c => c.sector == character.sector && c != character)
        .OrderBy(c => Math.Abs(c.position - character.position));

      // Enemies are sorted by gap in model position, and only the first one inside ShootRange
      // decides: shoot if the weapon reaches it, otherwise walk toward it by the sign of delta.x.
      foreach (var enemy in enemies)
      {
        var enemyWorldPosition = View.Location.modelPositionToWorld(enemy.position, enemy.sector);
        var delta = enemyWorldPosition - pos;
        var distance = delta.magnitude;
        if (distance <= ShootRange)
        {
          if (character.WeaponDistance() > distance)
          {
            IsDesidedToShoot = true;
            shootPoint = enemyWorldPosition + Vector3.up * Game.characterWeaponOrigin;
          }
          else
          {
            IsDesidedToShoot = false;
            IsDesidedToMove = true;
            moveDirection = delta.x;
          }
          return;
        }
      }

      if (IsDesidedToMove || IsDesidedToShoot)
      {
        return;
      }
		
      // Patrol: turn back near either edge, otherwise keep the previous direction, and pick a
      // random one only while it is still near zero.
      IsDesidedToMove = true;
      if (character.position < 0.05)
      {
        moveDirection = 1;
      }
      else if (character.position > 0.95)
      {
        moveDirection = -1;
      }
      else if (Math.Abs(moveDirection) < 0.001f)
      {
        moveDirection = Utils.RandomFloat(-1, 1);
      }
    }

    public void Update()
    {
      if (character == null || character.isPlayer)
      {
        return;
      }

      Deside();

      if (IsDesidedToMove)
      {
        if (moveDirection > 0)
        {
          character.MoveRight();
        }
        else
        {
          character.MoveLeft();
        }
      }

      if (IsDesidedToShoot)
      {
        // Aims at a random point within MissRadius of the target; the zero direction makes the
        // shot follow the point.
        character.Shoot(shootPoint + UnityEngine.Random.insideUnitSphere * MissRadius, Vector3.zero);
      }
    }
  }
}
