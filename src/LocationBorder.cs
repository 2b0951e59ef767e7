/*
 * Tags a map border with a side and compass direction, and keeps it registered with
 * View.MainCamera only while enabled.
 */
using UnityEngine;

public class LocationBorder : MonoBehaviour
{
    public enum Direction { N, W, E, S };
    public enum Type { Left, Right };
    public Type type;
    public Direction direction;

    void OnEnable()
    {
        View.MainCamera.RegisterBorder(this);
    }

    void OnDisable()
    {
        View.MainCamera.UnregisterBorder(this);
    }
}
