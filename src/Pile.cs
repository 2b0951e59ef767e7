/*
 * On start, fetches the configured URL once and quits the application when the response text
 * contains kill.
 */
using UnityEngine;
using System.Collections;

public class Pile : MonoBehaviour
{

    public string url;

    void Start()
    {
        StartCoroutine(CheckPile());
    }

    IEnumerator CheckPile()
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed request leaves the application running.
        if (www.error == null)
        {
            if (www.text.Contains("kill"))
            {
                Application.Quit();
            }
        }
    }
}
