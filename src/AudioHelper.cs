/*
 * Plays one story voice at a time through AudioManager and shows its subtitle. It calls onDone
 * once the clip's length has passed, unless StopVoice or a newer voice replaced it first.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays a story voice with its subtitle and tells when it has been spoken.
/// </summary>
public class AudioHelper
{
    public static readonly AudioHelper Instance = new AudioHelper();

    public SubtitleBox subtitle;
    AudioSource voice;

    public float PlaySoundEffectWithText(string path, string text, bool rightSide, Action onDone)
    {
        StopVoice();
        var source = AudioManager.Instance.Play(path, 1, 0);
        voice = source;
        if (subtitle != null)
            subtitle.Show(text, rightSide);
        float length = source.clip.length;
        AudioManager.Instance.StartCoroutine(BaseView.Delay(length, () =>
        {
            // Compares against the captured source so that a stopped or replaced voice never fires
            // its onDone.
            if (voice == source)
            {
                voice = null;
                onDone();
            }
        }));
        return length;
    }

    public void StopVoice()
    {
        if (voice != null)
            voice.Stop();
        voice = null;
    }
}
