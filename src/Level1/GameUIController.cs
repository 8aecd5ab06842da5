using UnityEngine;

namespace Level1
{
    // Level 1 has the same bars, hand tip and slide-ins as Level 2, plus its bandage popup.
    public class GameUIController : Level2.GameUIController
    {
        public void ShowFootBandagePopup(Transform startPos)
        {
            BasePopUp.Show<BandagePopupController>("FootBandagePopup", startPos);
        }
    }
}
