/*
 * Every frame, including in the editor, sets the sprite's sorting order from its height, so lower
 * sprites draw in front; y = 2.35 gives -23.
 */
using UnityEngine;

/// <summary>
/// Renders sprites based on position (isometric game style)
/// </summary>
[ExecuteInEditMode]
public class IsometricSpriteRenderer : MonoBehaviour {
	void Update () {
		SpriteRenderer renderer = GetComponent<SpriteRenderer> ();
		if (!renderer) {
			return;
		}
		renderer.sortingOrder = (int)(transform.position.y * -10);
	}
}
