/*
 * Plays one-shot clips by name and one looping clip through two AudioSources that Awake adds, the
 * second set to loop. Awake also makes this the Instance, so PlaySound and the loop calls need it
 * to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour
{
    public static SoundPlayer Instance;

    public List<AudioClip> clips = new List<AudioClip>();

    AudioSource soundSource;
    AudioSource loopSource;

    void Awake()
    {
        Instance = this;
        soundSource = gameObject.AddComponent<AudioSource>();
        loopSource = gameObject.AddComponent<AudioSource>();
        loopSource.loop = true;
    }

    public void PlaySound(string name)
    {
        soundSource.PlayOneShot(clips.Find(clip => clip.name == name));
    }

    public void PlayLoopSound(AudioClip clip)
    {
        loopSource.clip = clip;
        loopSource.Play();
    }

    public void StopLoopSound()
    {
        loopSource.Stop();
    }
}
