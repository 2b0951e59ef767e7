/*
 * A shot request holding the shooter, a target point and a direction; a non-zero direction
 * overrides the point.
 */
using UnityEngine;

namespace Model
{
  public struct Shooting
  {
    public Character shooter;
    public Vector3 point;
    public Vector3 direction;

    public Shooting(Character shooter, Vector3 point, Vector3 direction)
    {
      this.shooter = shooter;
      this.point = point;
      this.direction = direction;
    }
  }
}
