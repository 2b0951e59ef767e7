/*
 * At start, sets the main camera as the world camera of a Canvas on this object.
 */
using UnityEngine;

public class SetEventCamera : MonoBehaviour
{
	void Start ()
	{
		var canvas = GetComponent<Canvas>();
		if (canvas)
		{
			canvas.worldCamera = Camera.main;
		}
	}
}
