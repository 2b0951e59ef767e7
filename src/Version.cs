/*
 * On start, fills the sibling Text with Template, where {0} is replaced by Application.version.
 */
using UnityEngine;
using UnityEngine.UI;
 
 public class Version : MonoBehaviour {

	public string Template = "Beta v.{0}";
	
	void Start () {

		var text = GetComponent<Text>();

		if (text != null) {
			text.text = string.Format(Template, Application.version);
		}

	}
	
	void Update () {
		
	}
}
