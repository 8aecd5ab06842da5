/*
 * Handles level entry and exit. Awake publishes the static Instance and finds the particles, the
 * UI controller, the view controller and the finger hint by scene object name. After loading, the
 * level number is parsed from the namespace and the scene lock is shown. Its callback starts the
 * game: preload the view, play the opening story, then bring in the UI. SetLevelComplete records
 * progress, then goes to the map or shows a present popup.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using UnityEngine.UI;
namespace Level4
{
    public class LevelPageManager : GamePageManager
    {
        public static LevelPageManager Instance;
		
		int currentLevelIndex;
		[Space]
		public GameUIController uiController;
		public GameViewController gameViewController;
		public ParticleSystem toolDoneParticle;
		
		void Awake()
		{
			// The static reference is overwritten by whichever instance wakes last.
			Instance = this;
			levelfinishParticle = GameObject.Find("leveldone").GetComponent<ParticleSystem>();
			quanpingParticle = GameObject.Find("tooldone_fullscreen").GetComponent<ParticleSystem>();
			quanpingsmallParticle = GameObject.Find("tool_small").GetComponent<ParticleSystem>();
			
			uiController = GameObject.Find("Canvas").GetComponent<GameUIController>();
			gameViewController = GameObject.Find("GameView").GetComponent<GameViewController>();
            fingerTip = GameObject.Find("Canvas").transform.Find("FingerUITip").gameObject;
		}

		protected override void Init()
		{
		}
		
		protected override void OnLoadingRemoved()
		{
			ModuleManager.Instance.EnterModule("xxx", !PluginManager.Instance.IsAdRemovedByIAP);
			// This yields the namespace "Level4", whose last character parses to 4. A namespace
			// that doesn't end in a digit would make int.Parse throw.
			string currentLevelName = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
			UnityEngine.Debug.Log("currentLevelName: " + currentLevelName);
			currentLevelIndex = int.Parse(currentLevelName.Substring(currentLevelName.Length - 1, 1));
			ShowSceneLock(currentLevelName, ()=>{
			    StartGame();
			});
		}
		
		//游戏开始
		public void StartGame()
		{
			BlockLayer.Show("BlockLayer2");
			gameViewController.gameObject.SetActive(true);
			// Subscribing before StartPreLoad ensures the preload event isn't missed.
			gameViewController.OnPreloaded += () =>
			{
				BlockLayer.Remove();
				gameViewController.ShowStory(()=> {
					uiController.StartCoroutine(uiController.ShowUI(0.7f));
				});
			};
			
			gameViewController.StartPreLoad();
		}
		
		protected override void OnUnlockContents()
		{
			uiController.UnlockToolsAndDecoras();
		}

		protected override void OnUnlockLevels()
		{
			uiController.UnlockLevels();
		}
		
		//游戏完成
		public void SetLevelComplete()
		{
            StartCoroutine(ShowLevelComplete());
		}

        IEnumerator ShowLevelComplete()
        { 
            // Progress only moves forward: for this level the stored map level is raised to 5 if
            // it is lower, and it is never lowered.
            if (UnlockManager.instance.GetUnlockMapLevel() < currentLevelIndex + 1)
            {
            	sharedData["UnlockedMap"] = currentLevelIndex + 1;
                UnlockManager.instance.SetMapLevel(currentLevelIndex + 1);//设置关卡
            }
			UnlockManager.instance.SaveLvCompleteCount();
            AudioManager.Instance.PlaySoundEffect("UI/all_done");
            levelfinishParticle.Play();
            // Input stays blocked for the 2 s of effects.
            BlockLayer.Show("BlockLayer2");
            yield return new WaitForSeconds(2.0f);
			BlockLayer.Remove();
			// The popup is skipped when all content or the full version is unlocked, or when all
			// presents have been collected.
			if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
			{
               	Loading.Create("MapPage", 0.5f);
			}
			else
			{
				BasePopUp.Show<PresentPopupController>("PresentPopup", null);
			}
        }
    }
}
