/*
 * Every frame, including in the editor, fits exactly targetWidth pixels across the screen by
 * working out the matching pixel height and converting it into an orthographic half-height.
 */
using UnityEngine;

// This is used to change the camera based off of the desired PPU and resolution
// Simply change pixelsToUnits and targetWidth on the script and it will update the PPU and resolution
// Currently if the targetWidth is 640 and the aspect ratio is 16:9 the final height will be 360
// if the aspect ratio is 4:3 the final height will be 480

[ExecuteInEditMode]
public class ScaleWidthCamera : MonoBehaviour {
	public int targetWidth = 640;
	public float pixelsToUnits = 100f;

	// Update is called once per frame
	void Update () {
		Camera camera = GetComponent<Camera> ();
		if (!camera) {
			return;
		}

		// The height is rounded to whole pixels before scaling: 640 wide on a 2560x1080 screen
		// gives 270, which makes a size of 1.35 at 100 PPU.
		int height = Mathf.RoundToInt (targetWidth / (float)Screen.width * Screen.height);
		camera.orthographicSize = height / pixelsToUnits / 2;
	}
}
