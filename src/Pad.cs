/*
 * Turns the drag of this UI element into a stick input. Each frame it divides the offset from the
 * starting anchored position by the element's mean side length, stores the result in Value, and
 * dispatches itself whenever that length exceeds Treshold.
 */
using MessageSystem;
using UnityEngine;

public class Pad : MonoBehaviour {

	public enum Type {
		Direction,
		Movement
	}

	public Type type;

	public float    Treshold = 0;
	public Vector2  Value;

	private RectTransform rect;
	private Vector3 Origin;
	private float size;
	
	// Use this for initialization
	void Start () {

		rect = GetComponent<RectTransform> ();
		Origin = rect.anchoredPosition3D;
		size = (rect.sizeDelta.x + rect.sizeDelta.y) / 2;

	}
	
	// Update is called once per frame
	void Update () {

		if (rect != null) {
			var position = rect.anchoredPosition3D;
			var delta = position - Origin;
			// For example, sizes 100 and 60 give size 80, so a (40,0) drag yields Value (0.5,0); z
			// is dropped when stored.
			var value = delta / size;
			Value = value;
			if (value.magnitude > Treshold) {
				MessageManager.Dispatch(this);
			}
		}

	}
}
