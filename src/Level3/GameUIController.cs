using UnityEngine;

namespace Level3
{
    // Level 3 has the same bars, hand tip and slide-ins as Level 2, plus a tap hint and its popups.
    public class GameUIController : Level2.GameUIController
    {
        public RectTransform handClickTip;

        public void ShowWoundPastPaintPopup(Transform startPos)
        {
            BasePopUp.Show<WoundPastPaintPopupController>("WoundPastPaintPopup", startPos);
        }

        public void ShowTesttubePopup(Transform startPos)
        {
            BasePopUp.Show<TesttubePopupController>("TesttubePopup", startPos);
        }
    }
}
