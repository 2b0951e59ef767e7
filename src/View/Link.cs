using UnityEngine;

namespace View {
	public class Link : MonoBehaviour {
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}
	}
}
