/*
 * Lets UI events pause, resume or set the game time scale.
 */
using UnityEngine;

public class SetTimescale : MonoBehaviour {

    public void Toggle()
    {
        // Any positive scale counts as running, so 0.5 toggles to 0.
        Time.timeScale = Time.timeScale > 0 ? 0 : 1;
    }
	
    public void Set(float value)
    {
        Time.timeScale = value;
    }

}
