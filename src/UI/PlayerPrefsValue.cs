/*
 * On start, reads the string stored under Key in PlayerPrefs, or Default when absent, and passes
 * it to the OnLoad listeners.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;

namespace UI {
	public class PlayerPrefsValue : MonoBehaviour {

		
		public string Key;
		public string Default;

		public Utils.UnityEventString OnLoad;

		// Use this for initialization
		void Start () {
			var value = PlayerPrefs.GetString(Key, Default);
			OnLoad.Invoke(value);
		}
	}
}
