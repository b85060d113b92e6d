/*
 * Plays sounds by string id, creating a child GameObject named after the id with its own
 * AudioSource on first use and reusing it afterwards; the static Play and ResetPitch go through
 * the singleton instance.
 */
using System.Collections.Generic;
using Alrenix.Framework.Utility;
using UnityEngine;

public class AudioController : Singleton<AudioController>
{
    readonly Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();

    AudioSource GetSound(string id)
    {
        if (!sounds.TryGetValue(id, out AudioSource sound))
        {
            GameObject child = new GameObject(id);
            child.transform.SetParent(transform);
            sounds[id] = sound = child.AddComponent<AudioSource>();
        }
        return sound;
    }

    public void PlaySound(string id)
    {
        GetSound(id).Play();
    }

    public static void Play(string id)
    {
        Instance.PlaySound(id);
    }

    public static void ResetPitch(string id)
    {
        // Goes through GetSound, so resetting an id never played creates its source first.
        Instance.GetSound(id).pitch = 1f;
    }
}
