/*
 * Show instantiates a Resources prefab under the object named Canvas and records an optional start
 * transform. Unity then runs Start, which through Open waits for checkViewLoaded to preload before
 * calling OnStart, then OnUnlockContents when all content is unlocked, then OnShow. Close shrinks
 * the popup, then calls OnClose and destroys it.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the popups: opened from a prefab under the Canvas, shown once the level's view has
/// preloaded, closed with a short shrink.
/// </summary>
public class BasePopUp : MonoBehaviour
{
    protected BaseView checkViewLoaded;

    Transform startPos;
    bool closing;

    public static T Show<T>(string prefab, Transform startPos = null) where T : BasePopUp
    {
        var go = Instantiate(Resources.Load<GameObject>(prefab), GameObject.Find("Canvas").transform);
        go.name = prefab;
        var pop = go.GetComponent<T>();
        pop.startPos = startPos;
        return pop;
    }

    protected virtual IEnumerator Start()
    {
        return Open();
    }

    // Waits until the level's view has preloaded, then starts and shows the popup.
    protected IEnumerator Open()
    {
        // With checkViewLoaded left null, the popup opens on its first Start step without waiting.
        while (checkViewLoaded != null && !checkViewLoaded.preloaded)
            yield return null;
        OnStart();
        if (UnlockManager.instance.GetUnlockAllContent())
            OnUnlockContents();
        OnShow();
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnShow()
    {
        // Slides from startPos to the prefab's own position while scaling up from zero to its
        // original scale over 0.3 s.
        if (startPos != null)
        {
            var end = transform.position;
            transform.position = startPos.position;
            transform.DOMove(end, 0.3f);
        }
        var scale = transform.localScale;
        transform.localScale = Vector3.zero;
        transform.DOScale(scale, 0.3f).SetEase(Ease.OutBack);
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    public virtual void Close()
    {
        // The closing flag makes repeated taps harmless, and DOKill stops the opening tweens so
        // they don't fight the shrink.
        if (closing)
            return;
        closing = true;
        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            OnClose();
            Destroy(gameObject);
        });
    }

    protected void UnlockToolIcons(RectTransform icons)
    {
        foreach (var item in icons.GetComponentsInChildren<ToolIconButton>(true))
            item.Unlock(false);
    }

    protected IEnumerator DelayCallFunc(float seconds, Action done)
    {
        return BaseView.Delay(seconds, done);
    }
}
