/*
 * Every frame, including in the editor, sets orthographicSize to half the screen height in world
 * units; 1080 pixels at 100 PPU gives 5.4.
 */
using UnityEngine;

// This is used to change the camera based off of the desired PPU
// Simply change pixelsToUnits on the script and it will update the PPU

[ExecuteInEditMode]
public class PixelDensityCamera : MonoBehaviour {
	public float pixelsToUnits = 100f;

	// Update is called once per frame
	void Update () {
		Camera camera = GetComponent<Camera> ();
		if (!camera) {
			return;
		}

		float height = (Screen.height / pixelsToUnits / 2);

		camera.orthographicSize = height;
	}
}
