/*
 * Runs the level's tool gameplay on the game view. After the opening story, each of the five tools
 * is applied to its target through hover or click callbacks that play tweens, armature animations,
 * sounds and tap sequences. Every tool flow ends in SetToolDone, which locks the tool, plays
 * effects, and after a delay sends it OnComplete and counts the finished tools. At five it starts
 * the finish story, which reports the level complete through LevelPageManager; otherwise, in
 * ordered mode, it enables the next tool. The zoom methods scale and move the shared container,
 * and BlockLayer blocks input while animations run.
 */
using Bone2D;
using DG.Tweening;
using Level3;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Level3
{
	public class GameViewController : BaseView
	{
		/// <summary>
		/// When set, finishing a tool enables the tool whose index equals the number completed so
		/// far, so tools[0] to tools[4] unlock one after another.
		/// </summary>
		[Header ("是否按顺序使用工具")]
		public bool useToolInOrder;

		[Space]
		public Transform container;

		[Space]
		public LevelStartStory startStory;
		public LevelFinishStory finishStory;

		[Space]
		public UIToolCompleteCheck[] tools;

		[Space]
		public Armature mainArmature;
		public FindBloodGame findBloodGame;
		public RectTransform plate;
		public Armature alcohol;
		public RectTransform tool3Testtube;
		public Armature transfusion;
		public Armature transfusionTable;
		public SpriteTouch transfusionTouch;
		public ProgressIndicator progress;

		/// <summary>
		/// Each transfusion tap adds one, and progress is this count divided by 5; for example, two
		/// taps give 0.4.
		/// </summary>
		private float _TesttubeTouchCount;

		/// <summary>
		/// OnStoryEnd is subscribed after StartStory begins; when the story ends, the caller's
		/// callback runs first and then ShowMainArmature, whose body is empty.
		/// </summary>
		public void ShowStory (Action callBack)
		{
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
			startStory.StartStory ();
			startStory.OnStoryEnd += () => {
				callBack.Invoke ();
				ShowMainArmature ();
			};
		}

		protected override void PreLoadComplete ()
		{
			base.PreLoadComplete ();
		}

		public void ZoomInBody ()
		{
			// The scale and move tweens run in parallel over the same 0.4 s; unlike ZoomInHead,
			// this method takes no callback.
			container.DOScale (1.3f, 0.4f).SetEase (Ease.OutQuart);
			container.DOLocalMove (new Vector3 (-0.31f, 2.64f), 0.4f).SetEase (Ease.OutQuart);
		}

		public void ZoomInHead (Action callBack = null)
		{
			container.DOScale (1.3f, 0.4f).SetEase (Ease.OutQuart);
			// The callback hangs on the move tween, which ends together with the equally long
			// scale tween.
			container.DOLocalMove (new Vector3 (0.2f, -1.3f), 0.4f).SetEase (Ease.OutQuart).OnComplete (() => {
				if (callBack != null) {
					callBack ();
				}
			});
		}

		public void ZoomOut (Action callBack = null)
		{
			// Returns to scale 1 at the origin, undoing either zoom-in.
			container.DOScale (1, 0.4f).SetEase (Ease.OutQuart);
			container.DOLocalMove (Vector3.zero, 0.4f).SetEase (Ease.OutQuart).OnComplete (() => {
				if (callBack != null) {
					callBack ();
				}
			});
		}

		/// <summary>
		/// Touch start zooms toward the head without a callback, and OnToolTouchEnd undoes it.
		/// </summary>
		public void OnToolTouchBegin ()
		{
			ZoomInHead ();
		}

		public void OnToolTouchEnd ()
		{
			ZoomOut ();
		}

		void ShowMainArmature ()
		{
		}

		public void OnTool1Hover (CollisionTriggerTool tool)
		{
			BlockLayer.Show ("BlockLayer2");// 抱歉，缠绕绷带过程不能拖动工具
			tool.SetDragEnable (false);
			Transform currentTarget = tool.currentCollider.transform;
			// The Slot above the hovered collider holds the wrapping frames, and displayIndex 0 to
			// 3 steps through them.
			Slot bSlot = currentTarget.GetComponentInParent<Slot> ();
			// The tool hops just above the target; input is unblocked and tapping enabled only
			// after it lands.
			tool.transform.DOJump (currentTarget.position + new Vector3 (0, 0.2f), 0.5f, 1, 0.5f).OnComplete (() => {
				BlockLayer.Remove (0.1f);
				bSlot.displayIndex = 0;
				tool.drager.BackPosition ();

				LevelPageManager.Instance.uiController.handClickTip.transform.position = currentTarget.position;
				LevelPageManager.Instance.uiController.handClickTip.gameObject.SetActive (true);
			
				var spTouch = currentTarget.GetComponentInParent<SpriteTouch> ();
				spTouch.enabled = true;
				// Each tap advances the slot one frame, so the third tap (1, 2, 3) completes the
				// tool, disables touch and hides the hint; the < 3 check stops further frames.
				spTouch.onDown.AddListener (() => {
					if (bSlot.displayIndex < 3) {
						bSlot.displayIndex++;
						AudioManager.Instance.PlaySoundEffect ("Sounds/LV3/bandage"); // 绷带声音
						if (bSlot.displayIndex == 3) {
							spTouch.enabled = false;
							LevelPageManager.Instance.uiController.handClickTip.gameObject.SetActive (false);
							LevelPageManager.Instance.PlayRandomSound ();

							//工具完成动画
							LevelPageManager.Instance.quanpingsmallParticle.transform.position = currentTarget.position;
							LevelPageManager.Instance.quanpingsmallParticle.Play ();// 星星特效
							AudioManager.Instance.PlaySoundEffect ("UI/shiny");

							SetToolDone (tool.gameObject);
						}
					}
					currentTarget.gameObject.SetActive (true);
				});
			});
		}

		/// <summary>
		/// Dragging is turned off on the drager, and the plate slides to x 144; OnCottonHoverArm
		/// later slides it back to 584.
		/// </summary>
		public void OnTool2Click (CollisionTriggerTool tool)
		{
			tool.drager.enabled = false;
			plate.DOAnchorPosX (144, 0.5f);
		}

		public void OnTool2Hover (CollisionTriggerTool tool)
		{
		}

		/// <summary>
		/// The cotton is sent home, and once its return tween ends, the bottle's open animation and
		/// dip sound play.
		/// </summary>
		public void OnCottonHoverBottle (CollisionTriggerTool tool)
		{
			tool.SetDragEnable (false);
			tool.drager.BackPosition ();

			tool.drager.OnTweenOverAction += (obj) => {
				alcohol.animator.Play ("2open_bottle");
				AudioManager.Instance.PlaySoundEffect ("Sounds/LV3/dip");  // 浸泡沾水，碘酒瓶打开
			};
		}

		/// <summary>
		/// Each call raises the target sprite's alpha by 0.01 and broadcasts it as this tool's
		/// progress; for example, starting from 0.5, about 49 calls reach the 0.99 threshold.
		/// </summary>
		public void OnCottonHoverArm (CollisionTriggerTool tool)
		{
			Transform currentTarget = tool.currentCollider.transform;
			SpriteRenderer currentSR = tool.currentCollider.transform.GetComponent<SpriteRenderer> ();
			Color c = currentSR.color;
			c.a += 0.01f;

			float progress = c.a / 1.0f;
			Messenger.DispatchEvent ("event_set_progress_indicator_progress", tool.name, progress);

			// At the threshold, alpha snaps to 1 and the collider is removed. Its callback sends
			// the cotton home, then marks tools[1] done and slides the plate back to 584 with an
			// InBack ease.
			if (c.a >= 0.99f) {
				c.a = 1;
				tool.RemoveCurrentCollider (() => {
					tool.SetDragEnable (false);
					tool.drager.BackPosition ();
					tool.drager.OnTweenOverAction += (obj) => {
						tool.StopSounds ();
						SetToolDone (tools [1].gameObject);
						plate.DOAnchorPosX (584, 0.5f).SetEase (Ease.InBack);
					};
					// Destroys the target's first child when the collider-removal callback runs.
					Destroy (currentTarget.GetChild (0).gameObject);
				}, false);

				//工具完成动画
				LevelPageManager.Instance.quanpingsmallParticle.transform.position = currentTarget.position;
				LevelPageManager.Instance.quanpingsmallParticle.Play ();// 星星特效
				AudioManager.Instance.PlaySoundEffect ("UI/shiny");
			}
			// Color is a struct, so the changed copy has to be written back for the new alpha to
			// show.
			currentSR.color = c;
		}

		public void OnTool3Hover (CollisionTriggerTool tool)
		{
			BlockLayer.Show ("BlockLayer2"); // 抱歉，静过程不能拖动工具
			tool.SetDragEnable (false);

			Transform currentTarget = tool.currentCollider.transform;
			// The jump and the shrink below run in parallel over 0.5 s.
			tool.transform.DOJump (currentTarget.position + new Vector3 (0, -0.2f), 0.5f, 1, 0.5f).OnComplete (() => {
			});

			tool.transform.DOScale (Vector3.zero, 0.5f).OnComplete (() => {
				// Once the tool has shrunk away, the target's child Armature grows to full size,
				// and only then does the test tube appear.
				currentTarget.GetComponentInChildren<Armature> ().transform.DOScale (Vector3.one, 0.5f).OnComplete (() => {
					BlockLayer.Remove (0.1f);
					tool3Testtube.gameObject.SetActive (true);

					// The scene scale is saved before zeroing, so the OutBack tween pops the tube
					// back to its original size.
					Vector3 scale = tool3Testtube.localScale;
					tool3Testtube.localScale = Vector3.zero;
					tool3Testtube.DOScale (scale, 0.5f).SetEase (Ease.OutBack);
					LevelPageManager.Instance.uiController.ShowHandTip (tool3Testtube.position, new Vector3 (0.5f, -2.3f), 3f);
				});
			});
		}

		public void OnTesttubeHover (CollisionTriggerTool tool)
		{
			Transform currentTarget = tool.currentCollider.transform;
			// After the jump, the tube hides, the transfusion switches to standby, and progress
			// tracking opens under this tool's name.
			tool.transform.DOJump (currentTarget.position + new Vector3 (0, -0.2f), 0.5f, 1, 0.5f).OnComplete (() => {
				transfusion.animator.Play ("2standby");
				tool.gameObject.SetActive (false);

				progress.showProgress (tool.name);

				LevelPageManager.Instance.uiController.handClickTip.transform.position = transfusionTouch.transform.position;
				LevelPageManager.Instance.uiController.handClickTip.gameObject.SetActive (true);
				transfusionTouch.onDown.AddListener (() => {
					AudioManager.Instance.PlaySoundEffect ("Sounds/LV3/tap");
					// Touch is off while animations 2 and then 1 play, and the else branch turns
					// it back on, so taps cannot overlap.
					transfusionTouch.enabled = false;
					transfusion.PlayAnimationByIndex (2, () => {
						transfusion.PlayAnimationByIndex (1);

						// Each finished tap moves the blood_5 slot forward one frame.
						var s = transfusion.transform.Find ("slots/blood_5").GetComponent<Slot> ();
						s.displayIndex++;

						_TesttubeTouchCount++;
						float progress = _TesttubeTouchCount / 5;
						this.progress.setProgress (tool.name, progress);

						// Reaching frame 4 hides the transfusion and plays the table animation;
						// afterwards tools[2] returns home and is marked done when its return
						// tween ends.
						if (s.displayIndex == 4) {
							LevelPageManager.Instance.uiController.handClickTip.gameObject.SetActive (false);
							transfusion.gameObject.SetActive (false);
							transfusionTable.PlayAnimationByIndex (0, () => {
								//工具完成动画
								LevelPageManager.Instance.quanpingsmallParticle.transform.position = transfusionTable.transform.position;
								LevelPageManager.Instance.quanpingsmallParticle.Play ();// 星星特效
								AudioManager.Instance.PlaySoundEffect ("UI/shiny");

								CollisionTriggerTool tool3 = tools [2].GetComponent<CollisionTriggerTool> ();
								tool3.drager.BackPosition ();
								tool3.drager.OnTweenOverAction += (obj) => {
									SetToolDone (tool3.gameObject);
									LevelPageManager.Instance.PlayRandomSound ();
								};
							});
						} else {
							transfusionTouch.enabled = true;
						}
					});
				});
			});
		}

		public void OnTool4Hover (CollisionTriggerTool tool)
		{
			BlockLayer.Show ("BlockLayer2"); // 抱歉，缠绕绷带过程不能拖动工具
			Transform toolMain = tool.transform.Find ("Main");

			// A copy of the tool's Main child is parented to the target at 0.14 scale while
			// keeping its world position, then tweened to the target's local origin.
			Transform bandage = GameObject.Instantiate (toolMain.gameObject).transform;
			Transform currentTarget = tool.currentCollider.transform;
			bandage.parent = tool.currentCollider.transform;
			bandage.localScale = Vector3.one * 0.14f;
			bandage.position = toolMain.position;

			// The copy's sprites, including those under StickersContainer, are moved to the
			// Default sorting layer.
			foreach (var s in bandage.GetComponentsInChildren<SpriteRenderer> ()) {
				s.sortingLayerName = "Default";
			}

			foreach (var s in bandage.Find ("StickersContainer").GetComponentsInChildren<SpriteRenderer> ()) {
				s.sortingLayerName = "Default";
			}


			tool.SetDragEnable (false);
			// The real tool is parked off-screen and hidden while the copy animates, then shown
			// again when the rotation completes.
			tool.transform.position = new Vector3 (-10, 0, 0);
			tool.gameObject.SetActive (false);
			bandage.DOLocalMove (Vector3.zero, 0.7f);
			bandage.DOLocalRotate (new Vector3 (0, 0, 45), 0.7f).OnComplete (() => {
				tool.SetDragEnable (true);
				tool.gameObject.SetActive (true);
				// With backDuring at 0, BackPosition snaps the tool home instantly; it is then
				// reset to 0.5 for later returns.
				tool.drager.backDuring = 0;
				tool.drager.BackPosition ();
				tool.drager.backDuring = 0.5f;

				Destroy (currentTarget.Find ("Arrow").gameObject);

				tool.RemoveCurrentCollider (() => {
					tool.drager.OnTweenOverAction += (obj) => {
						// After the return tween, the original Main is destroyed, the frame index
						// goes back to 0, and the tool is finished.
						Destroy (toolMain.gameObject);
					
						tool.GetComponent<DisplaySpriteFrames> ().displayIndex = 0;

						tool.SetDragEnable (false);
						SetToolDone (tool.gameObject);
					};
				}, false);

				//工具完成动画
				LevelPageManager.Instance.quanpingsmallParticle.transform.position = bandage.transform.position;
				LevelPageManager.Instance.quanpingsmallParticle.Play ();// 星星特效
				AudioManager.Instance.PlaySoundEffect ("UI/shiny");
			});
			// Removal is scheduled 0.2 s from now, while the 0.7 s tween is still running, not at
			// its completion.
			BlockLayer.Remove (0.2f); // 拖动完成后去掉拖动遮罩
		}

		public void OnTool4Click ()
		{
			// Opens the wound-paste paint popup anchored to tools[3].
			LevelPageManager.Instance.uiController.ShowWoundPastPaintPopup (tools [3].transform);
			AudioManager.Instance.PlaySoundEffect ("Vo/34", 1f, 0.5f);
		}

		public void OnMakeWoundPasteDone (WoundPastPaintPopupController controller)
		{
			// The popup's mainBody is reparented to tools[3] and tweened onto it with staggered
			// delays. It rotates by a relative -85 degrees after 0.4 s, scales to 15 after 0.3 s
			// and moves after 0.5 s.
			BlockLayer.Show ("BlockLayer2");  // 抱歉，贴两张贴纸期间不能拖动工具

			UIToolCompleteCheck checkTool = tools [3];

			CollisionTriggerTool cTool = checkTool.GetComponent<CollisionTriggerTool> ();
			// Frame 1 shows the tool with the paste attached; OnTool4Hover resets it to 0.
			cTool.GetComponent<DisplaySpriteFrames> ().displayIndex = 1;

			Transform main = controller.mainBody;
			main.parent = cTool.transform;
			main.DORotate (new Vector3 (0, 0, -85), 1).SetDelay (0.4f).SetRelative ();
			main.DOScale (Vector3.one * 15, 1).SetDelay (0.3f);
			// When the move completes, input is unblocked, clickTool is cleared, and a hand hint
			// points at the tool.
			main.DOMove (cTool.transform.position, 1).SetDelay (0.5f).OnComplete (() => {
				BlockLayer.Remove (0f);
				checkTool.clickTool = false;

				LevelPageManager.Instance.uiController.ShowHandTip (cTool.transform.position, new Vector3 (0, 0, 0), 3f);
			});
		}

		public void OnTool5Hover (CollisionTriggerTool tool)
		{
		}

		public void OnTool5Click (CollisionTriggerTool tool)
		{
			LevelPageManager.Instance.uiController.ShowTesttubePopup (tool.transform);
			AudioManager.Instance.PlaySoundEffect ("Vo/53");
		}

		public void OnTesttubeDone ()
		{
			// Marks tools[4] complete and plays a voice line.
			SetToolDone (tools [4].gameObject);
			AudioManager.Instance.PlaySoundEffect ("Vo/55");
		}

		/// <summary>
		/// Dragging and raycasts are turned off at once. At 1.5 s a star image spawns, flies beside
		/// the tool and is destroyed. At 1.8 s the tool receives OnComplete and raycasts come back.
		/// </summary>
		void SetToolDone (GameObject t)
		{
			AudioManager.Instance.PlaySoundEffect ("UI/shiny");// 星星特效声音
			CollisionTriggerTool startTool = t.GetComponent<CollisionTriggerTool> ();
			if (startTool) {
				startTool.SetDragEnable (false);
			}

			var image = t.GetComponent<Image> ();
			if (image) {
				image.raycastTarget = false;
			}

			StartCoroutine (DelayCallBack (1.5f, () => {
				AudioManager.Instance.PlaySoundEffect ("UI/tool_done"); // 伸缩弹出声音
				Transform starAnimPrefab = Resources.Load<Transform> ("StarAnimImage");
				Transform StarAnimImage = GameObject.Instantiate (starAnimPrefab);
				StarAnimImage.DOMove (t.transform.position + new Vector3 (0.2f, 0), 0.5f).SetDelay (0.5f).OnComplete (() => {
					Destroy (StarAnimImage.gameObject);
				});
			}));

			LevelPageManager.Instance.quanpingParticle.Play ();
			StartCoroutine (DelayCallBack (1.8f, () => {
				// SendMessage invokes OnComplete on the tool's components before the completion
				// count is taken.
				t.SendMessage ("OnComplete");

				if (image) {
					image.raycastTarget = true;
				}

				// Counts every tool whose Complete is true. A count of 5 starts the finish story;
				// otherwise, in ordered mode, the count indexes the next tool, so two completed
				// tools enable tools[2].
				int completeCount = 0;
				foreach (var tl in tools) {
					if (tl.Complete) {
						completeCount++;
					}
				}

				if (completeCount == 5) {
					LevelPageManager.Instance.PlayRandomSound ();

					StartCoroutine (StartFinishStory ());
				} else {
					if (useToolInOrder) {
						var tool = tools [completeCount];
						tool.SetTouchEnable (true);
					}
				}
			}));
		}

		/// <summary>
		/// Waits 0.5 s, hides the first bar, and waits 1.5 s more. It then enables the finish story
		/// and resets its scale before starting it, and attaches OnGameDone after StartStory.
		/// </summary>
		System.Collections.IEnumerator StartFinishStory ()
		{
			yield return new WaitForSeconds (0.5f);
			LevelPageManager.Instance.uiController.HideFirstBar ();
			yield return new WaitForSeconds (1.5f);

			finishStory.enabled = true;
			finishStory.transform.localScale = Vector3.one;

			finishStory.StartStory ();
			finishStory.OnStoryEnd += OnGameDone;
		}

		public void OnGameDone ()
		{
			LevelPageManager.Instance.SetLevelComplete ();
		}
	}

	/// <summary>
	/// Plays the closing story: the armature's first animation, then a voice line and a 3 s delay
	/// before OnStoryFinish.
	/// </summary>
	public class LevelFinishStory : LevelStoryBase
	{
		public Armature mainArmature;
		public SpriteRenderer storybg;

		protected override void Start ()
		{
			base.Start ();
		}

		public override void StartStory ()
		{
			base.StartStory ();
			StartAnimation ();
		}

		void StartAnimation ()
		{
			ShowArmature ();
		}

		void ShowArmature ()
		{
			AudioManager.Instance.PlaySoundEffect ("Sounds/LV3/computerseach");
			mainArmature.PlayAnimationByIndex (0, () => {
				AudioManager.Instance.PlaySoundEffect ("Vo/alanconfirmed");
				StartCoroutine (DelayCall (3f, () => {
					OnStoryFinish ();
				}));
			});
		}

		protected override void ReadData ()
		{
			base.ReadData ();
			// Two directions, both right; StartDialogue removes one per line, so each dialogue
			// entry needs a matching direction.
			var dir = new DD[] {
				DD.RIGHT,
				DD.RIGHT,
			};
			_direction = dir.ToList ();
		}

		protected override System.Collections.IEnumerator StartDialogue ()
		{
			yield return new WaitForSeconds (0.3f);
			// Pops the first timeline entry and direction, plays the audio with its text (RIGHT
			// maps to true, LEFT to false), and waits for its length plus 0.5 s.
			SoundTimeLinePlayer.TimeLineData data = _datas [0];
			_datas.RemoveAt (0);
			CheckRoleAnimation (data);
			bool dir = _direction [0] == DD.LEFT ? false : true;
			_direction.RemoveAt (0);
			float time = AudioHelper.Instance.PlaySoundEffectWithText (data.filePath, data.text, dir, () => {
			});
			yield return new WaitForSeconds (time + 0.5f);
		}

		void CheckRoleAnimation (SoundTimeLinePlayer.TimeLineData data)
		{
			// Dropping the first three characters of the file path gives the animation state name.
			string name = data.filePath.Substring (3);
			mainArmature.animator.CrossFade (name, 0.1f);

			// timeLine is 1-based into headIcons, and out-of-range values leave the icon as it is;
			// for example, timeLine 0 gives -1 and is skipped.
			int i = (int)data.timeLine - 1;
			if (i >= 0 && i < headIcons.Length) {
				bottomText.headIcon.sprite = headIcons [i];
			}
		}

		public override void Skip ()
		{
			base.Skip ();
		}

		public override void SkipAll ()
		{
			base.SkipAll ();
		}

		protected override void OnStoryFinish ()
		{
			base.OnStoryFinish ();
		}
	}

}
