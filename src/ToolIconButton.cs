using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An icon of a second bar that may be sold locked: while locked its button or toggle does nothing.
/// </summary>
public class ToolIconButton : MonoBehaviour
{
    public bool isLocked;

    void Start()
    {
        SetUsable(!isLocked);
    }

    // Hides the "Lock" badge and lets the icon be used; withEffect also plays a sound.
    public void Unlock(bool withEffect)
    {
        isLocked = false;
        SetUsable(true);
        var badge = transform.Find("Lock");
        if (badge != null)
        {
            badge.gameObject.SetActive(false);
        }
        if (withEffect)
        {
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
    }

    void SetUsable(bool usable)
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            button.enabled = usable;
        }
        var toggle = GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.enabled = usable;
        }
    }
}
