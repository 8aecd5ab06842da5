using UnityEngine;

/// <summary>
/// A tool of the level's bar that may be sold locked; a locked tool cannot be used.
/// </summary>
public class BaseTool : MonoBehaviour
{
    public IapPopUp.IapShopType iapShopType;
    public bool isLocked;

    // Hides the "Lock" badge and lets the tool be used.
    public void Unlock()
    {
        isLocked = false;
        var badge = transform.Find("Lock");
        if (badge != null)
        {
            badge.gameObject.SetActive(false);
        }
    }
}
