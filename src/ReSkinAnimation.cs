/*
 * After animation has run each frame, swaps every child sprite for the same-named sprite in
 * Resources/Characters/spriteSheetName. A renderer keeps its current sprite when the sheet has no
 * match, and one with no sprite is skipped.
 */
using UnityEngine;

public class ReSkinAnimation : MonoBehaviour {
	public string spriteSheetName;

	void LateUpdate () {
		Sprite[] spriteSheet = Resources.LoadAll <Sprite> ("Characters/" + spriteSheetName);

		SpriteRenderer[] renderers = GetComponentsInChildren <SpriteRenderer> ();
		foreach (SpriteRenderer renderer in renderers) {
			if (renderer.sprite == null) continue;
			string spriteName = renderer.sprite.name;

			Sprite newSprite = System.Array.Find <Sprite> (spriteSheet, item => item.name == spriteName);
			if (newSprite) {
				renderer.sprite = newSprite;
			}
		}
	}
}
