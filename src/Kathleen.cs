/*
 * Plays goat calls and hoof sounds for Kathleen and triggers her jump, using an Animator and
 * AudioSources found on this object or its parents.
 */
using UnityEngine;
using System.Collections.Generic;

public class Kathleen : MonoBehaviour
{
    public List<AudioClip> goatSounds = new List<AudioClip>();
    public List<AudioClip> hoofSounds = new List<AudioClip>();
    public List<AudioSource> sources = new List<AudioSource>();

    private Animator kathleenAnimator;

    void Awake()
    {
        // Sources are appended to any assigned in the Inspector; goat sounds use entry 0 and hoof
        // sounds entry 1, so at least two are needed.
        foreach (AudioSource source in GetComponentsInParent<AudioSource>())
        {
            sources.Add(source);
        }

        kathleenAnimator = GetComponentInParent<Animator>();
    }

    public void Jump()
    {
        kathleenAnimator.SetTrigger("jump");
    }

    public void AssignGoatSound(string clipName)
    {
        // Every clip with a matching name plays on the same source, so the last match is the one
        // heard.
        foreach (AudioClip clip in goatSounds)
        {
            if (clip.name == clipName)
            {
                PlayGoatSound(clip);
            }
        }
    }

    public void AssignHoofSound(string clipName)
    {
        foreach (AudioClip clip in hoofSounds)
        {
            if (clip.name == clipName)
            {
                PlayHoofSound(clip);
            }
        }
    }

    void PlayGoatSound(AudioClip sound)
    {
        sources[0].clip = sound;
        sources[0].Play();
    }

    void PlayHoofSound(AudioClip sound)
    {
        sources[1].clip = sound;
        sources[1].Play();
    }

}
