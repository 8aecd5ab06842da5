using UnityEngine;

/// <summary>
/// Base of the mini-games that must stop while an ad covers the screen or the app is paused.
/// </summary>
public class Director : MonoBehaviour
{
    public virtual void OnDirectorPause()
    {
    }

    public virtual void OnDirectorResume()
    {
    }

    protected virtual void OnEnable()
    {
        PluginManager.Instance.OnAdsShowHandler += OnAdShow;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdRemove;
    }

    protected virtual void OnDisable()
    {
        PluginManager.Instance.OnAdsShowHandler -= OnAdShow;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdRemove;
    }

    void OnAdShow(AdType type)
    {
        if (type != AdType.Reward && type != AdType.Rewarded_Video)
            OnDirectorPause();
    }

    void OnAdRemove(AdType type)
    {
        if (type != AdType.Reward && type != AdType.Rewarded_Video)
            OnDirectorResume();
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
            OnDirectorPause();
        else
            OnDirectorResume();
    }
}
