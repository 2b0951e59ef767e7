/*
 * Keeps the nickname object across scene loads and saves the name to PlayerPrefs under
 * NicknameKey.
 */
using UnityEngine;

public class User : MonoBehaviour
{
	public static User Instance;

	public string Nickname = null;
	public string NicknameKey;

	void Start ()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void SetName(string name)
	{
		Nickname = name;
		PlayerPrefs.SetString(NicknameKey, name);
	}
}
