// Stand-in for the ad plug-in (PluginManager): nothing is paid and no reward ad is ready unless a test's own
// call says so.
using System;
using UnityEngine;

public enum AdType { Reward, Rewarded_Video, Interstitial }

public class PluginManager
{
    public const float AdSeconds = 1f;

    static PluginManager instance;
    static bool adRemoved, rewardReady;
    float rewardLeft = -1;

    public static bool netAvailable = true;

    public static PluginManager Instance => instance ?? (instance = new PluginManager());

    public bool IsAdRemovedByIAP => adRemoved;
    public readonly InternalSdk internalSDk = new InternalSdk();

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;

    static PluginManager()
    {
        Host.Resetting += () =>
        {
            instance = null;
            adRemoved = rewardReady = false;
            netAvailable = true;
        };
        Host.Tick += dt => instance?.Step(dt);
    }

    // Shows the reward video when one is ready: the reward (completed) comes after AdSeconds of game time,
    // then the video closes, reported as AdType.Reward like its show, so a listener that resets on non-reward
    // ads leaves it alone. With none ready the stand-in shows nothing (no cross promotion) and says false.
    public bool ShowRewardAdOrShowCrossIfRewardNotReady()
    {
        if (!rewardReady) return false;
        rewardReady = false;
        rewardLeft = AdSeconds;
        OnAdsShowHandler?.Invoke(AdType.Reward);
        return true;
    }

    void Step(float dt)
    {
        if (rewardLeft < 0) return;
        rewardLeft -= dt;
        if (rewardLeft > 1e-4f) return;
        rewardLeft = -1;
        OnAdsRewardHandler?.Invoke("reward", 1, true);
        OnAdsRemoveHandler?.Invoke(AdType.Reward);
    }

    // Test hooks (not plug-in API).
    public static void SetAdRemovedForTest(bool removed) => adRemoved = removed;
    public static void SetRewardAdReadyForTest(bool ready) => rewardReady = ready;

    public class InternalSdk
    {
        public void popAlertDialog(string message) => Debug.Log("alert " + message);
    }
}
