using System;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    [SerializeField]
    private Sound[] sounds;

    // mixer
    [SerializeField]
    private AudioMixer audioMixer;

    private void Awake()
    {
        foreach (Sound sound in sounds)
        {
            // Each sound gets its own AudioSource so several can overlap. This runs in Awake so
            // the sources exist before any Start calls play.
            sound.audioSource = gameObject.AddComponent<AudioSource>();
            sound.audioSource.clip = sound.audioClip;
            sound.audioSource.outputAudioMixerGroup = sound.output;
            sound.audioSource.volume = sound.volume;
            sound.audioSource.pitch = sound.pitch;
            sound.audioSource.loop = sound.loop;
        }
    }

    // play the sounds when needed - grab from the sounds array
    public void play(string audioNameHere)
    {
        // The name must match an audioName exactly, and the first matching entry wins.
        Sound found = Array.Find(sounds, delegate (Sound sound)
        {
            return sound.audioName == audioNameHere;
        });
        found.audioSource.Play();
    }

    // set public function to change the volume
    public void setVolume(float volume)
    {
        // calling our custom volume property in the audioMixer
        // making some possible changes in the audioMixer
        // dialog box - expose parameter - rename to something and
        // now its accessible to the project and we can now change
        // the parameter props from here
        audioMixer.SetFloat("VolumeVolume", volume);
    }
}
