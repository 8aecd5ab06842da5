/*
 * Sets up and ends the level. Awake stores the singleton and looks up particles, the UI and the
 * game view by object name. After loading, it derives the level index and passes StartGame to
 * ShowSceneLock as a callback. StartGame preloads the game view, then plays the opening story and
 * shows the UI. On completion, it raises the unlocked map level if needed, records the completion,
 * plays effects and goes to the map page or a present popup.
 */
using Bone2D;
using Level3;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Level3
{
	public class LevelPageManager : GamePageManager
	{
		/// <summary>
		/// Assigned in Awake; GameViewController reaches the shared particles and UI controller
		/// through it.
		/// </summary>
		public static LevelPageManager Instance;

		public int currentLevelIndex;

		[Space]
		public GameUIController uiController;
		public GameViewController gameViewController;
		public ParticleSystem toolDoneParticle;

		void Awake ()
		{
			Instance = this;
			// Lookups are by name, so the scene must contain leveldone, tooldone_fullscreen,
			// tool_small, Canvas and GameView.
			levelfinishParticle = GameObject.Find ("leveldone").GetComponent<ParticleSystem> ();
			quanpingParticle = GameObject.Find ("tooldone_fullscreen").GetComponent<ParticleSystem> ();
			quanpingsmallParticle = GameObject.Find ("tool_small").GetComponent<ParticleSystem> ();
			uiController = GameObject.Find ("Canvas").GetComponent<GameUIController> ();
			gameViewController = GameObject.Find ("GameView").GetComponent<GameViewController> ();
		}

		protected override void Init ()
		{
		}

		protected override void OnLoadingRemoved ()
		{
			ModuleManager.Instance.EnterModule ("xxx", !PluginManager.Instance.IsAdRemovedByIAP);

			var currentLevelName = MethodBase.GetCurrentMethod ().DeclaringType.Namespace;
			Debug.Log ("currentLevelName: " + currentLevelName);

			// Takes the last character of the namespace, so Level3 gives index 3; a namespace that
			// does not end in a digit makes int.Parse throw.
			currentLevelIndex = int.Parse (currentLevelName.Substring (currentLevelName.Length - 1, 1));
			ShowSceneLock (currentLevelName, () => {
				StartGame ();
			});
		}

		public void StartGame ()
		{
			BlockLayer.Show ("BlockLayer2");
			gameViewController.gameObject.SetActive (true);
			// The handler is attached before StartPreLoad, so it is in place when preloading
			// finishes.
			gameViewController.OnPreloaded += () => {
				BlockLayer.Remove ();
				
				gameViewController.ShowStory (() => {
                    uiController.StartCoroutine(uiController.ShowUI (0.7f));
				});
			};
			gameViewController.StartPreLoad ();
		}

		protected override void OnUnlockContents ()
		{
			uiController.UnlockToolsAndDecoras ();
		}

		protected override void OnUnlockLevels ()
		{
			uiController.UnlockLevels ();
		}

		public void SetLevelComplete ()
		{
			StartCoroutine (ShowLevelComplete ());
		}

		IEnumerator ShowLevelComplete ()
		{
			// The stored map level only ever rises: with index 3, a stored value below 4 becomes 4
			// and is recorded in sharedData, while higher values are kept.
			if (UnlockManager.instance.GetUnlockMapLevel () < currentLevelIndex + 1) {
				sharedData ["UnlockedMap"] = currentLevelIndex + 1;
				UnlockManager.instance.SetMapLevel (currentLevelIndex + 1);
			}

			//关卡达标次数统计
			UnlockManager.instance.SaveLvCompleteCount ();

			AudioManager.Instance.PlaySoundEffect ("UI/all_done");
			levelfinishParticle.Play ();
			BlockLayer.Show ("BlockLayer2");
			yield return new WaitForSeconds (2f);
			BlockLayer.Remove ();

            // Goes to the map when content is fully unlocked or every present is already got;
            // otherwise shows the present popup.
            if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion () || PresentPopupController.AllPresentGot)
            {
                Loading.Create("MapPage", 0.5f);
            }
            else
            {
                BasePopUp.Show<PresentPopupController>("PresentPopup");
            }
		}
	}

	public class LevelStartStory : LevelStoryBase
	{
		public Armature mainArmature;
		public Armature allanArmature;

		protected override void Start ()
		{
			base.Start ();
		}

		public override void StartStory ()
		{
			base.StartStory ();
			StartAnimation ();
		}

		protected override void ReadData ()
		{
			base.ReadData ();
			// Eight directions, one for each dialogue line that StartDialogue consumes.
			var dir = new DD[] {
				DD.RIGHT,
				DD.LEFT,
				DD.RIGHT,
				DD.LEFT,
				DD.RIGHT,
				DD.RIGHT,
				DD.LEFT,
				DD.RIGHT,
			};
			_direction = dir.ToList ();
		}

		void StartAnimation ()
		{
			ShowArmature ();
		}

		void ShowArmature ()
		{
			StartCoroutine (StartDialogue ());
		}


		/// <summary>
		/// Follows the same flow as the finish story: each call removes one timeline entry and one
		/// direction.
		/// </summary>
		protected override IEnumerator StartDialogue ()
		{
			yield return new WaitForSeconds (0.3f);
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
			string name = data.filePath.Substring (3);
			mainArmature.animator.CrossFade (name, 0.1f);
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
			// Shows allanArmature and loops the walk sound during its first animation; afterwards
			// it stops the sound, runs the base finish and destroys this story object.
			allanArmature.transform.localScale = Vector3.one;

			AudioManager.Instance.PlayMusic ("Sounds/LV3/walk", 1.0f, true, false);
			allanArmature.PlayAnimationByIndex (0, () => {
				AudioManager.Instance.StopMusicByPath ("Sounds/LV3/walk");
				base.OnStoryFinish ();
				Destroy (this.gameObject);
			});
		}
	}
}
