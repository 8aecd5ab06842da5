using UnityEngine;

/// <summary>
/// Saved progress (the map level the player has reached, levels completed) and what is paid.
/// </summary>
public class UnlockManager
{
    public static UnlockManager instance = new UnlockManager();

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("MapLevel", 1);
    }

    public void SetMapLevel(int level)
    {
        PlayerPrefs.SetInt("MapLevel", level);
        PlayerPrefs.Save();
    }

    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt("LvCompleteCount", PlayerPrefs.GetInt("LvCompleteCount", 0) + 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllContent()
    {
        return IapPopUp.IsPurchased(IapPopUp.IapShopType.All_Content);
    }

    public bool GetUnlockFullVersion()
    {
        return IapPopUp.IsPurchased(IapPopUp.IapShopType.Full_Level);
    }
}
