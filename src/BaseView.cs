using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game views: a preload step that completes in a later frame, and a delay helper.
/// </summary>
public class BaseView : MonoBehaviour
{
    public event Action OnPreloaded;
    public bool preloaded;

    public void StartPreLoad()
    {
        StartCoroutine(Delay(0, PreLoadComplete));
    }

    protected virtual void PreLoadComplete()
    {
        preloaded = true;
        if (OnPreloaded != null)
            OnPreloaded();
    }

    protected IEnumerator DelayCallBack(float seconds, Action done)
    {
        return Delay(seconds, done);
    }

    // The one delay helper behind DelayCallBack, BasePopUp.DelayCallFunc and LevelStoryBase.DelayCall.
    public static IEnumerator Delay(float seconds, Action done)
    {
        if (seconds > 0)
            yield return new WaitForSeconds(seconds);
        else
            yield return null;
        done();
    }
}
