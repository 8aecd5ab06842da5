/*
 * Runs the in-game UI for this level, including the tool bars, the top buttons, a looping hand
 * hint and the tool popups. Awake looks up the buttons and bars and hides both bars and every icon
 * group. The ShowUI coroutine slides in the first bar and its items, then drops the top buttons.
 * ShowSecondBar swaps the first bar for the second bar and moves one icon group into its scroll
 * content, and HideSecondBar reverses that. During each transition BlockLayer is shown and is only
 * removed when the last tween in that transition finishes.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Level2
{
    public class GameUIController : MonoBehaviour
    {
        /// <summary>
        /// Replaced in Awake by a scene-wide lookup by name, so any value set in the Inspector is
        /// lost. ShowUI drops this button and the next two to y = -60.
        /// </summary>
        public RectTransform btnHome;

        public RectTransform btnStore;

        public RectTransform btnMoregame;

        /// <summary>
        /// Slides between x = 85 (shown) and x = -90 (hidden).
        /// </summary>
        public RectTransform firstBar;

        /// <summary>
        /// Shown at x = 85 and hidden at x = -120.
        /// </summary>
        public RectTransform secondBar;

        /// <summary>
        /// Scroll content that holds the icon group shown in the second bar. Its height is kept
        /// equal to that group's height.
        /// </summary>
        RectTransform m_SecondContent;

        public RectTransform handTip;

        /// <summary>
        /// Killed before each restart so only one hint loop runs at a time.
        /// </summary>
        Sequence m_HandTipQue;

        /// <summary>
        /// Icon groups hidden in Awake and moved into the second bar on demand. ShowSecondBar(int)
        /// indexes into this array.
        /// </summary>
        public RectTransform[] SecondIcons;

        // Use this for initialization
        void Awake()
        {
            // GameObject.Find only returns active objects, so these lookups run before the bars
            // are deactivated below. A missing name makes GetComponent throw.
            btnHome = GameObject.Find("HomeBtn").GetComponent<RectTransform>();
            btnStore = GameObject.Find("StoreBtn").GetComponent<RectTransform>();
            btnMoregame = GameObject.Find("MoreBtnInGame").GetComponent<RectTransform>();
            firstBar = GameObject.Find("FirstBar").GetComponent<RectTransform>();
            // transform.Find takes a path relative to this object and also finds inactive
            // children.
            secondBar = transform.Find("Left_Anchor/SecondBar").GetComponent<RectTransform>();
            handTip = transform.Find("HandUITip").GetComponent<RectTransform>();
            // The result is null if Content has no RectTransform, and ShowSecondBar would then
            // fail.
            m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;

            firstBar.gameObject.SetActive(false);
            secondBar.gameObject.SetActive(false);
            foreach (RectTransform item in SecondIcons)
            {
                item.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unlocks every ToolIconButton in every group, inactive ones included because of the true
        /// flag.
        /// </summary>
        public void UnlockToolsAndDecoras()
        {
            foreach (RectTransform item in SecondIcons)
            {
                UnlockToolIcons(item);

            }
        }
        void UnlockToolIcons(Transform icons)
        {
            // The Unity null check skips unassigned or destroyed slots in SecondIcons.
            if (icons)
            {
                ToolIconButton[] items = icons.GetComponentsInChildren<ToolIconButton>(true);
                foreach (ToolIconButton item in items)
                {
                    item.Unlock(false);
                }
            }
        }

        /// <summary>
        /// Unlocks only the BaseTools under the first bar whose shop type is Full_Level. Inactive
        /// children are searched too.
        /// </summary>
        public void UnlockLevels()
        {
            BaseTool[] baseTools = firstBar.GetComponentsInChildren<BaseTool>(true);
            foreach (BaseTool baseTool in baseTools)
            {
                if ( baseTool.iapShopType == IapPopUp.IapShopType.Full_Level)
                {
                    baseTool.Unlock();
                }
            }
        }

        public void HideHandTip()
        {
            m_HandTipQue.Kill();
            handTip.gameObject.SetActive(false);
        }

        /// <summary>
        /// Places the hint at startPos at full opacity and puts it last among its siblings so it
        /// draws on top. The sequence fades, moves with OutSine, fades out and pauses, and
        /// SetLoops(-1) repeats it forever. For example, with during = 3 one pass lasts 0.2 + 3 +
        /// 0.2 + 0.2 = 3.6 s.
        /// </summary>
        public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
        {
            m_HandTipQue.Kill();

            handTip.gameObject.SetActive(true);
            handTip.GetComponentInChildren<Image>().color = Color.white;
            handTip.position = startPos;
            handTip.transform.SetAsLastSibling();
            m_HandTipQue = DOTween.Sequence();
            m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
            m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
            m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
            m_HandTipQue.AppendInterval(0.2f);
            m_HandTipQue.SetLoops(-1);
            m_HandTipQue.Play();
        }

        /// <summary>
        /// Must be run through StartCoroutine. Input is blocked until every bar item has started
        /// sliding in.
        /// </summary>
        public IEnumerator ShowUI(float delay = 0)
        {
            BlockLayer.Show("BlockLayer2");

            firstBar.gameObject.SetActive(true);
            // Only children 1 to 6 move, so child 0 stays put. Each child is shifted 200 left so
            // it can slide back to where it was; for example, x = 30 becomes -170 and later tweens
            // back to 30.
            for (int i = 1; i < firstBar.childCount && i < 7; i++)
            {
                RectTransform child = firstBar.GetChild(i) as RectTransform;
                var pos = child.anchoredPosition;
                pos.x -= 200;
                child.anchoredPosition = pos;
            }

            yield return new WaitForSeconds(0.4f);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            // The items wait until the bar has reached x = 85, and then start 0.1 s apart.
            yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
            yield return new WaitForSeconds(0.05f);
            for (int i = 1; i < firstBar.childCount && i < 7; i++)
            {
                RectTransform child = firstBar.GetChild(i) as RectTransform;
                child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                yield return new WaitForSeconds(0.1f);
            }
            // Input comes back as soon as the last item starts its 0.25 s slide; the wait below
            // lets that slide finish.
            BlockLayer.Remove();
            yield return new WaitForSeconds(0.25f);

            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
            // The buttons drop 0.1 s apart: store first, then home, then more-games.
            btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
            btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        }

        public void HideFirstBar()
        {
            // DOKill stops any running tween on the bar so two moves cannot fight over its
            // position. The bar is deactivated only after it has slid out.
            firstBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
             {
                 firstBar.gameObject.SetActive(false);
             });
        }

        public void ShowSecondBar(int index)
        {
            // An index outside SecondIcons throws.
            this.ShowSecondBar(SecondIcons[index]);
        }

        /// <summary>
        /// Timeline: at 0 s input is blocked and the previous group is parked. At 0.4 s the first
        /// bar starts sliding out. At 1.0 s the second bar starts sliding to 85, and input returns
        /// when it arrives at 1.4 s. At 1.4 s the group glides down from half its height to y = 0
        /// over 0.75 s; for example, a group 600 high starts at y = 300.
        /// </summary>
        public void ShowSecondBar(RectTransform bar)
        {
            BlockLayer.Show("BlockLayer2");

            ClearSecondBarContent();

            firstBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
            firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
            {
                firstBar.gameObject.SetActive(false);
            });

            secondBar.gameObject.SetActive(true);
            bar.gameObject.SetActive(true);
            // SetParent keeps world transforms by default, so the scale is reset right after.
            bar.SetParent(m_SecondContent);
            bar.localScale = Vector3.one;
            bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
            // Matching the content height to the group sets the scroll range, and zeroing its
            // position scrolls back to the start.
            m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
            m_SecondContent.anchoredPosition = Vector2.zero;

            secondBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
            secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                BlockLayer.Remove();
            });

            bar.DOKill();
            bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
        }

        public void HideSecondBar()
        {
            BlockLayer.Show("BlockLayer2");

            secondBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
            // When the slide-out finishes, every toggle in every group in the content is switched
            // off. allowSwitchOff is raised for that, because a ToggleGroup that disallows it
            // keeps one toggle on. Each child of the content needs a ToggleGroup and each of its
            // children a Toggle.
            secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
            {
                foreach (Transform typeTrans in m_SecondContent)
                {
                    var group = typeTrans.GetComponent<ToggleGroup>();
                    group.allowSwitchOff = true;
                    foreach (Transform toolTrans in typeTrans)
                    {
                        toolTrans.GetComponent<Toggle>().isOn = false;
                    }
                    group.allowSwitchOff = false;
                }

                secondBar.gameObject.SetActive(false);
                secondBar.Find("CloseBtn").gameObject.SetActive(false);
            });

            // The first bar is active at once but still sits at x = -90. It slides in at 0.9 s,
            // and input returns when it lands at 1.3 s.
            firstBar.gameObject.SetActive(true);
            firstBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
            firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                BlockLayer.Remove();
            });


            if (m_SecondContent.GetChild(0) == SecondIcons[0])
            {
            }
            else if (m_SecondContent.GetChild(0) == SecondIcons[1])
            {
            }
        }

        /// <summary>
        /// Moves only the first child of the content back under this controller, parks it far
        /// off-screen at (2000, 2000) and deactivates it, so a later ShowSecondBar can reuse it.
        /// </summary>
        void ClearSecondBarContent()
        {
            if (m_SecondContent.childCount > 0)
            {
                var target = m_SecondContent.GetChild(0) as RectTransform;
                target.SetParent(transform);
                target.anchoredPosition = new Vector2(2000, 2000);
                target.gameObject.SetActive(false);
            }
        }

        public void ShowJigsawCulturePopup(Transform startPos)
        {
            // When the popup finishes, OnCultureDone on the game view marks tool 2 as done.
            var pop = BasePopUp.Show<JigsawSecondPopController>("JigsawCulturePopup", startPos);
            pop.OnFinished += () =>
             {
                 LevelPageManager.Instance.gameViewController.OnCultureDone();
             };
        }


        public void ShowObtainEvidencePopup(Transform startPos)
        {
            // No completion handler is attached here, as with the two popups below.
            var pop = BasePopUp.Show<ObtainEvidencePopupController>("ObtainEvidencePopup", startPos);

        }

        public void ShowSeperateEvidencePopup(Transform startPos)
        {
            var pop = BasePopUp.Show<SeperateEvidencePopupController>("SeperateEvidencePopup", startPos);
        }

        public void ShowCuvettePopup(Transform startPos)
        {
            var pop = BasePopUp.Show<CuvettePopupController>("CuvettePopup", startPos);
            
        }
    }
}
