using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the level page managers: starts the level once the loading screen is gone, unlocks what
/// is paid, and holds the shared particles and praise voices.
/// </summary>
public class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    protected ParticleSystem levelfinishParticle;
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;
    protected GameObject fingerTip;

    static readonly string[] praiseSounds = { "Vo/great", "Vo/well_done", "Vo/good_job", "Vo/amazing" };
    int lastSound = -1;

    IEnumerator Start()
    {
        gamePageInstance = this;
        Init();
        while (Loading.IsShowing)
            yield return null;
        OnLoadingRemoved();
        if (UnlockManager.instance.GetUnlockAllContent())
            OnUnlockContents();
        if (UnlockManager.instance.GetUnlockFullVersion())
            OnUnlockLevels();
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnLoadingRemoved()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    // Levels open only once the saved map has reached them; otherwise the player goes back to the map.
    protected void ShowSceneLock(string levelNamespace, Action onDone)
    {
        int level = int.Parse(levelNamespace.Substring(levelNamespace.Length - 1));
        if (UnlockManager.instance.GetUnlockMapLevel() >= level)
        {
            onDone();
            return;
        }
        Debug.Log(levelNamespace + " is locked");
        Loading.Create("MapPage", 0.5f);
    }

    public void PlayRandomSound()
    {
        int i = UnityEngine.Random.Range(0, praiseSounds.Length - (lastSound < 0 ? 0 : 1));
        if (lastSound >= 0 && i >= lastSound)
            i++;
        lastSound = i;
        AudioManager.Instance.PlaySoundEffect(praiseSounds[i]);
    }

    public void ResetSoundRandCount()
    {
        lastSound = -1;
    }

    public void ShowFingerTip()
    {
        var scale = fingerTip.transform.localScale;
        fingerTip.SetActive(true);
        fingerTip.transform.DOScale(scale * 1.2f, 0.4f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
        {
            fingerTip.SetActive(false);
        });
    }
}
