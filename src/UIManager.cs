using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    public List<AudioClip> UISounds = new List<AudioClip>();

    private AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays every UI clip with a matching name; no match stays silent.
    /// </summary>
    public void AssignUISound(string clipName)
    {
        foreach (AudioClip clip in UISounds)
        {
            if (clip.name == clipName)
            {
                PlayUISound(clip);
            }
        }
    }

    void PlayUISound(AudioClip clip)
    {
        source.clip = clip;
        source.Play();
    }
}
