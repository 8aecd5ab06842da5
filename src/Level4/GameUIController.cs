/*
 * Drives the level's canvas. On Awake it finds the toolbar buttons, the first and second bars and
 * the hand hint, then hides both bars and every second-bar panel. Other scripts then call in to
 * slide bars and buttons with DOTween, to swap which panel sits in the second bar's scroll
 * content, and to loop the hand hint between two points. ShowUI and both second-bar methods raise
 * the "BlockLayer2" block layer first and remove it only when their last tween ends, so input
 * stays blocked until the motion is done. ShowSecondBar and HideSecondBar mirror each other, each
 * handing the screen from one bar to the other.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

namespace Level4
{
	public class GameUIController : MonoBehaviour
	{
		[HideInInspector]
		public RectTransform btnHome;
		[HideInInspector]
		public RectTransform btnStore;
		[HideInInspector]
		public RectTransform btnMoregame;

		[HideInInspector]
		public RectTransform firstBar;
		[HideInInspector]
		public RectTransform secondBar;
		[HideInInspector]
		public RectTransform handTip;
		private RectTransform m_SecondContent;
		private Sequence m_HandTipQue;
	
		public RectTransform bottomUI;
	
		public RectTransform[] SecondIcons;


		void Awake()
		{
			// These lookups search the whole scene by object name, while the second bar and hand
			// hint below are searched only beneath this object.
			btnHome = GameObject.Find("HomeBtn").GetComponent<RectTransform>();
			btnStore = GameObject.Find("StoreBtn").GetComponent<RectTransform>();
			btnMoregame = GameObject.Find("MoreBtnInGame").GetComponent<RectTransform>();

			firstBar = GameObject.Find("FirstBar").GetComponent<RectTransform>();
			secondBar = transform.Find("Left_Anchor/SecondBar").GetComponent<RectTransform>();
			handTip = transform.Find("HandUITip").GetComponent<RectTransform>();
			// The scroll content holds at most one panel at a time, because ShowSecondBar clears
			// it before adding another.
			m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
		
			firstBar.gameObject.SetActive(false);
			secondBar.gameObject.SetActive(false);
		
			foreach (var item in SecondIcons)
			{
				item.gameObject.SetActive(false);
			}
		}

		public void UnlockToolsAndDecoras()
		{
			foreach (var icon in SecondIcons)
			{
				UnlockToolIcons(icon);
			}
		}

		// unlock tool or props
		void UnlockToolIcons(Transform icons)
		{
			if(icons)
			{
				// Passing true also reaches buttons on inactive objects, so panels still hidden by
				// Awake are unlocked too.
				foreach (var i in icons.GetComponentsInChildren<ToolIconButton>(true))
				{
					i.Unlock(false);
				}
			}
		}

		public void UnlockLevels()
		{
			foreach (var icon in firstBar.GetComponentsInChildren<BaseTool>(true))
			{
				// Only tools marked as full-level purchases are unlocked; tools of other shop
				// types stay locked.
				if (icon.iapShopType == IapPopUp.IapShopType.Full_Level)
				{
					icon.Unlock();
				}
			}
		}

		public void HideHandTip()
		{
			// Killing without completing leaves the hint where it is before it is hidden.
			m_HandTipQue.Kill(false);
			handTip.gameObject.SetActive(false);
		}

		public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
		{
			m_HandTipQue.Kill(false);
			handTip.gameObject.SetActive(true);
			// Alpha is reset to 1 because a killed loop can stop partway through its fade-out,
			// leaving the image transparent.
			handTip.GetComponentInChildren<Image>().color = Color.white;

			handTip.position = startPos;
			// Making it the last sibling draws it on top of the other children of its parent.
			handTip.transform.SetAsLastSibling();
			m_HandTipQue = DOTween.Sequence();
			m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1f, 0.2f));
			m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
			m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0f, 0.2f));
			m_HandTipQue.AppendInterval(0.2f);
			// A loop count of -1 repeats forever. One cycle lasts during + 0.6 s, so during = 1
			// gives 1.6 s, until HideHandTip or another ShowHandTip kills it.
			m_HandTipQue.SetLoops(-1);
			m_HandTipQue.Play();
		}

		// show ui
		public IEnumerator ShowUI(float delay = .0f)
		{
			BlockLayer.Show("BlockLayer2");
			bottomUI.gameObject.SetActive(true);
			Vector2 anchor = bottomUI.anchoredPosition;
			// The panel is pushed 450 units down, and the relative tween below adds 450 back, so
			// it ends where it was on entry.
			anchor.y -= 450;
			bottomUI.anchoredPosition = anchor;
			yield return new WaitForSeconds(.4f);
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
			yield return bottomUI.DOAnchorPosY(450, 0.4f).SetRelative().SetEase(Ease.OutBack).WaitForCompletion();
			BlockLayer.Remove();

			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
			// The three buttons drop to y = -60, staggered by 0.1 s: store at 0 s, home at 0.1 s
			// and more-games at 0.2 s.
			btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
			btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(.1f);
			btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(.2f);
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
		}

		//hide first bar
		public void HideFirstBar()
		{
			// DOKill stops any pending show tween so the two slides don't fight over the position.
			firstBar.DOKill();
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
			firstBar.DOAnchorPosX(-90.0f, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
				{
					firstBar.gameObject.SetActive(false);
				});
		}

		//show first bar
		public void ShowFirstBar()
		{
			// The bar is activated before the tween so that it is visible as it slides in after
			// the 0.9 s delay.
			firstBar.gameObject.SetActive(true);
			firstBar.DOKill();
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
			firstBar.DOAnchorPosX(85.0f, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
				{
				});
		}

		// show second bar
		public void ShowSecondBar(int index)
		{
			// This indexes into SecondIcons; OnTool5Clicked passes 1.
			ShowSecondBar(SecondIcons[index]);
		}

		public void ShowSecondBar(RectTransform bar)
		{
			BlockLayer.Show("BlockLayer2");
			ClearSecondBarContent();
			firstBar.DOKill();
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
			// Timeline from the call: the first bar leaves during 0.4–0.8 s, the second bar enters
			// during 1.0–1.4 s and lifts the block, then the panel settles during 1.4–2.15 s.
			firstBar.DOAnchorPosX(-90.0f, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
				{
					firstBar.gameObject.SetActive(false);
				});

			secondBar.gameObject.SetActive(true);
			bar.gameObject.SetActive(true);
			bar.SetParent(m_SecondContent);
			// Scale is reset after reparenting so the panel keeps unit scale inside the content.
			bar.localScale = Vector3.one;
			// The panel starts half its height above its rest position, and the last tween in this
			// method drops it to y = 0.
			bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
			// The content height is set to match the panel and scrolled back to the top, so the
			// whole panel fits the viewport.
			m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
			m_SecondContent.anchoredPosition = Vector2.zero;
		
			secondBar.DOKill();
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
			secondBar.DOAnchorPosX(85.0f, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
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
			// The second bar leaves during 0.4–0.8 s. The first bar returns during 0.9–1.3 s, and
			// its completion lifts the block.
			secondBar.DOAnchorPosX(-120.0f, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
				{
					foreach (Transform t in m_SecondContent)
					{
						ToggleGroup group = t.GetComponent<ToggleGroup>();
						// A ToggleGroup that disallows switch-off keeps its active toggle on, so
						// switch-off is allowed briefly to clear every toggle and then restored.
						// Each content child is expected to carry a ToggleGroup, and each of its
						// children a Toggle.
						group.allowSwitchOff = true;
						foreach (Transform toggle in t)
						{
							toggle.GetComponent<Toggle>().isOn = false;
						}
						group.allowSwitchOff = false;
					}
				
					secondBar.gameObject.SetActive(false);
					secondBar.Find("CloseBtn").gameObject.SetActive(false);
				});

			firstBar.gameObject.SetActive(true);
			firstBar.DOKill();
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
			firstBar.DOAnchorPosX(85.0f, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
				{
					BlockLayer.Remove();
				});
		}
	
		/// <summary>
		/// HideSecondBar leaves the panel in the content; it is moved out only here, on the next
		/// ShowSecondBar.
		/// </summary>
		private void ClearSecondBarContent()
		{
			if (m_SecondContent.childCount > 0)
			{
				// Taking only the first child is enough, since ShowSecondBar keeps a single panel
				// in the content. That panel goes back under this object, parked at (2000, 2000)
				// off screen and deactivated, so SecondIcons can show it again later.
				RectTransform old = m_SecondContent.GetChild(0) as RectTransform;
				old.SetParent(transform);
				old.anchoredPosition = new Vector2(2000, 2000);
				old.gameObject.SetActive(false);
			}
		}

		public void ShowXXXPopup(Transform startPos)
		{
		
		}

		public void ShowJigsawXXXPopup(Transform startPos)
		{
		}
	}
}
