using UnityEngine;

namespace Level5
{
    // Level 5 has the same bars, hand tip and slide-ins as Level 2, plus its two popups.
    public class GameUIController : Level2.GameUIController
    {
        public void ShowMakeSchedulePopup(Transform startPos)
        {
            BasePopUp.Show<MakeSchedulePopupController>("MakeSchedulePopup", startPos);
        }

        public void ShowJigsawBookPopup(Transform startPos)
        {
            var pop = BasePopUp.Show<JigsawSecondPopController>("JigsawBookPopup", startPos);
            pop.OnFinished += LevelPageManager.Instance.gameViewController.OnBookDone;
        }
    }
}
