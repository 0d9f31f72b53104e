using UnityEngine;
using UnityEngine.Audio;

/* No behaviour only data*/
[System.Serializable]//to display it in the inspector
public class Sound
{
    public string audioName;

    public AudioClip audioClip;

    [Range(0f,1f)]
    public float volume;

    /// <summary>
    /// The lowest pitch allowed is 0.1, never zero.
    /// </summary>
    [Range(0.1f,3f)]
    public float pitch;

    public AudioMixerGroup output;
    
    public bool loop;
    /// <summary>
    /// Hidden from the inspector, so only code assigns it.
    /// </summary>
    [HideInInspector]//to not show up in inspector
    public AudioSource audioSource;
}
