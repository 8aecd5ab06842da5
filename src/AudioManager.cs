/*
 * Creates itself on first use as an object that survives scene loads, and hangs every sound on it
 * as its own AudioSource component. One-shot sources destroy themselves after their clip. Looping
 * sources are cached by resource path in a dictionary so they can be stopped or resumed.
 * Background music uses a single reused source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, looping sounds kept by path, and the one background music.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager instance;

    readonly Dictionary<string, AudioSource> music = new Dictionary<string, AudioSource>();
    AudioSource bgMusic;

    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioManager>();
            }
            return instance;
        }
    }

    // A one-shot source removes itself once its clip has played.
    public AudioSource Play(string path, float volume, float delay)
    {
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(path);
        source.volume = volume;
        source.PlayDelayed(delay);
        // The source is destroyed after its delay plus the clip length: a 0.5 s delay and a 2 s
        // clip remove it at 2.5 s.
        StartCoroutine(BaseView.Delay(delay + source.clip.length, () => Destroy(source)));
        return source;
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        Play(path, volume, delay);
    }

    public float PlaySoundEffectWithCallBack(string path, float volume)
    {
        return Play(path, volume, 0).clip.length;
    }

    // A looping sound already playing under this path goes on unless restart is asked for.
    public void PlayMusic(string path, float volume = 1, bool loop = true, bool restart = false)
    {
        AudioSource source;
        // A cached source that Unity has destroyed compares equal to null, so it is recreated and
        // stored again under the same path.
        if (!music.TryGetValue(path, out source) || source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(path);
            music[path] = source;
        }
        else if (source.isPlaying && !restart)
            return;
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (music.TryGetValue(path, out source) && source != null)
            source.Stop();
    }

    public void PlayBgMusic(string path, bool loop)
    {
        // One source is reused, so a new track replaces the current one instead of overlapping it.
        if (bgMusic == null)
            bgMusic = gameObject.AddComponent<AudioSource>();
        bgMusic.clip = Resources.Load<AudioClip>(path);
        bgMusic.loop = loop;
        bgMusic.Play();
    }
}
