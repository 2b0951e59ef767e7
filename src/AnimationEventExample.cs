/*
 * Plays the given clip once on the assigned AudioSource without stopping other sounds on it, and
 * logs instead when either the source or the clip is missing.
 */
using UnityEngine;

public class AnimationEventExample : MonoBehaviour
{
    public AudioSource audioSource;

    public void PlayAudioClip(AudioClip audioClip)
    {
        if (audioSource && audioClip)
        {
            audioSource.PlayOneShot(audioClip);
        }
        else
        {
            Debug.Log("Audio source or clip missing");
        }
    }
}
