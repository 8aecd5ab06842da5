/*
 * Runs the level's play area. ShowStory plays the opening story, then after one second enables
 * sprite-layer input and the finger hint. Each finished tool goes through SetToolDone, which runs
 * a timed feedback sequence and starts the closing story once five tools report Complete; the
 * hiddenSelecUI OnAllFinished event also starts it. When the closing story ends, OnGameDone hands
 * completion to LevelPageManager. The Zoom methods scale and move the container holding the scene.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

namespace Level4
{
	public class GameViewController : BaseView
	{
        [Header("是否按顺序使用工具")]
        public bool useToolInOrder;
		[Space]
		public Transform container;
		[Space]
		public LevelStartStory startStory;
		public LevelFinishStory finishStory;
		[Space]
		public UIToolCompleteCheck[] tools;
		[Space]
		public Bone2D.Armature mainArmature;

		public HiddenSelectUI hiddenSelecUI;
		
		public void ShowStory(Action callBack)
		{
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
			
			startStory.StartStory();
			// When the story ends, the caller's callback runs first (LevelPageManager uses it to
			// bring in the UI), and then StartGame.
			startStory.OnStoryEnd += () =>
			{
				callBack();
				StartGame();
			};
			hiddenSelecUI.OnAllFinished += OnHiddFinished;
		}

		public void StartGame()
		{
            StartCoroutine(DelayCallBack(1.0f, ()=>{
                GetComponent<SpriteLayerInputManager>().enabled = true;
                LevelPageManager.Instance.ShowFingerTip();
            }));
		}
		
		protected override void PreLoadComplete()
		{
			base.PreLoadComplete();
		}

        public void ZoomInBody()
        {
            // The scale and position tweens share the 0.4 s duration, so they finish together.
            container.DOScale(1.5f, 0.4f).SetEase(Ease.OutQuart);
			container.DOLocalMove(new Vector3(-0.31f, 2.64f, 0.0f), 0.4f).SetEase(Ease.OutQuart);
        }

        public void ZoomInHead(Action callBack = null)
        {
            container.DOScale(1.8f, 0.4f).SetEase(Ease.OutQuart);
            // The callback is tied to the move tween, which ends at the same time as the scale
            // tween.
            container.DOLocalMove(new Vector3(-0.5f, -2.6f, 0.0f), 0.4f).SetEase(Ease.OutQuart).OnComplete(()=>
                {
                    if(callBack != null)callBack();
                });
        }

        public void ZoomOut(Action callBack = null)
        {
            container.DOScale(1, 0.4f).SetEase(Ease.OutQuart);
            container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart).OnComplete(()=>
            {
                if(callBack != null)callBack();
            });
        }

		private void ShowMainArmature()
		{
		}

		private void OnHiddFinished()
		{
			LevelPageManager.Instance.quanpingParticle.Play();

			AudioManager.Instance.PlaySoundEffect("UI/tool_done");

			StartCoroutine(StartFinishStory());
		}

        public void OpenDoorSound(){
            AudioManager.Instance.PlaySoundEffect("Sounds/LV4/dooropen");
        }

		public void OnTool1Hover(CollisionTriggerTool tool)
		{
		
		}

		public void OnTool2Hover(CollisionTriggerTool tool)
		{
			Transform col = tool.currentCollider.transform;
		}

		public void OnTool3Hover(CollisionTriggerTool tool)
		{
		
		}

		public void OnTool4Hover(CollisionTriggerTool tool)
		{
		}

		public void OnTool5Hover(CollisionTriggerTool tool)
		{
		}

		public void OnTool5Clicked()
		{
			// Opens SecondIcons[1] in the second bar.
			LevelPageManager.Instance.uiController.ShowSecondBar(1);
		}

		//tool complete
		private void SetToolDone(GameObject t)
		{
			GamePageManager.gamePageInstance.PlayRandomSound();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
            CollisionTriggerTool tool = t.GetComponent<CollisionTriggerTool>();
            // Drag and raycasts are turned off so the tool can't be used again during the 1.8 s
            // feedback.
            if(tool)tool.SetDragEnable(false);
            Image image = t.GetComponent<Image>();
            if(image)image.raycastTarget = false;
            // At 1.5 s a star prefab loaded from Resources is spawned. It flies to just right of
            // the tool between 2.0 s and 2.5 s and is then destroyed.
            StartCoroutine(DelayCallBack(1.5f, ()=>{
				AudioManager.Instance.PlaySoundEffect("UI/tool_done");
				Transform tmp = Resources.Load<Transform>("StarAnimImage"); 

				Transform StarAnimImage = Instantiate(tmp);
				StarAnimImage.DOMove(t.transform.position + new Vector3(0.2f, 0.0f, 0.0f), 0.5f).SetDelay(0.5f).OnComplete(()=>{	
					Destroy(StarAnimImage.gameObject);
				});
            }));
            LevelPageManager.Instance.quanpingParticle.Play();
			// At 1.8 s the tool receives OnComplete, becomes clickable again, and the completed
			// tools are counted.
			StartCoroutine(DelayCallBack(1.8f, ()=>{
				t.SendMessage("OnComplete");
                if(image)image.raycastTarget = true;
                int count = 0;
                foreach (var item in tools)
                {
                    if (item.Complete)
                            count++;
                }
                if (count == 5)
                {
                    StartCoroutine(StartFinishStory());
                }
                else
                {
                    if (useToolInOrder)
                    {
                        // In ordered mode tools finish in array order, so the count is the index
                        // of the next tool. For example, after two are done, tools[2] is enabled.
                        var next = tools[count];
                        next.SetTouchEnable(true);
                    }
                }
			}));
		}

		private IEnumerator StartFinishStory()
		{
			// One second passes before the first bar hides, and another before the closing story
			// starts.
			yield return new WaitForSeconds(1.0f);
			LevelPageManager.Instance.uiController.HideFirstBar();
			yield return new WaitForSeconds(1.0f);
			finishStory.enabled = true;
			// Scale is set to one before the story starts so that the story object is visible.
			finishStory.transform.localScale = Vector3.one;
			finishStory.StartStory();
			finishStory.OnStoryEnd += OnGameDone;
		}

		public void OnGameDone()
		{
			LevelPageManager.Instance.SetLevelComplete();
		}
	}
}
