/*
 * Sets LevelOfSomething to 1 when the component starts, replacing any value set in the inspector.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{

	public float LevelOfSomething;

	void Start ()
	{
		LevelOfSomething = 1;
	}
}
