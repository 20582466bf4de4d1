/*
 * Each time the object is enabled, it starts its AudioSource, if it has one, unless that source is
 * already playing.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayAudioSourceOnEnable : MonoBehaviour
{
    public PlayAudioSourceOnEnable()
    {
    }

    public virtual void OnEnable()
    {
        var audioSource = GetComponent<AudioSource>();
        if (audioSource) if (!audioSource.isPlaying) audioSource.Play();
    }

    public virtual void Main()
    {
    }
}
