/*
 * Each started instance adds a shared, growing offset (1000, then 2000, and so on) to its child
 * renderers' sorting orders.
 */
using UnityEngine;

public class IncreaseSortingOrder : MonoBehaviour {
	static int renderOrderOffset = 0;

	void Start ()
	{
		renderOrderOffset += 1000;

		Renderer[] renderers = GetComponentsInChildren<Renderer> ();
		foreach (Renderer renderer in renderers) {
			renderer.sortingOrder += renderOrderOffset;
		}
	}
}
