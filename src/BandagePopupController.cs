using System.Collections;
using UnityEngine;

/// <summary>
/// Level 1's foot bandage popup: the cuvette popup's painter, patterns and stickers, reporting to
/// Level 1's view instead of Level 2's.
/// </summary>
public class BandagePopupController : CuvettePopupController
{
    // The cuvette popup's Start waits on Level 2's view, so it is passed over for Level 1's.
    protected override IEnumerator Start()
    {
        checkViewLoaded = Level1.LevelPageManager.Instance.gameViewController;
        return Open();
    }

    protected override void OnClose()
    {
        GamePageManager.gamePageInstance.ResetSoundRandCount();
        // The pattern display that is shown is the one laid on the bandage.
        pattern.sprite = patt.displayIndex < 0 ? null : patt.transform.GetChild(patt.displayIndex).GetComponent<SpriteRenderer>().sprite;
        Level1.LevelPageManager.Instance.gameViewController.RefreshBandageDisplay(this);
    }
}
