/*
 * Destroys its GameObject once more than Delay seconds have passed since Start.
 */
using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour 
{
	public float Delay = 1;
	float StartTime;

	void Start() 
	{
		StartTime = Time.time;
	}

	void Update ()
	{
		if(Time.time > StartTime + Delay)
		{
			Destroy(gameObject);
		}
	}
}
