using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offered after a level while not everything is paid: gives the next present (one for each level)
/// and goes back to the map when closed.
/// </summary>
public class PresentPopupController : BasePopUp
{
    const int presentCount = 5;

    public Image present;

    public static bool AllPresentGot
    {
        get { return PlayerPrefs.GetInt("PresentGotCount", 0) >= presentCount; }
    }

    protected override void OnShow()
    {
        base.OnShow();
        int got = PlayerPrefs.GetInt("PresentGotCount", 0);
        present.sprite = Resources.Load<Sprite>("Presents/present_" + (got + 1));
        PlayerPrefs.SetInt("PresentGotCount", got + 1);
        PlayerPrefs.Save();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    protected override void OnClose()
    {
        base.OnClose();
        Loading.Create("MapPage", 0.5f);
    }
}
