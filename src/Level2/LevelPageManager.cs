/*
 * Scene controller for this level, exposed through the static Instance set in Awake. Awake finds
 * the particle systems and controllers by GameObject name. Once the loading screen is gone, it
 * works out the level index, shows the scene lock and then calls StartGame, which preloads the
 * game view, plays the story and then shows the UI. SetLevelComplete records progress, plays the
 * finish effects and then opens either the map or the present popup.
 */
using UnityEngine;

namespace Level2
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
            Instance = this;
            levelfinishParticle = GameObject.Find("leveldone").GetComponent<ParticleSystem>();
            quanpingParticle = GameObject.Find("tooldone_fullscreen").GetComponent<ParticleSystem>();
            quanpingsmallParticle = GameObject.Find("tool_small").GetComponent<ParticleSystem>();
            uiController = GameObject.Find("Canvas").GetComponent<GameUIController>();
            gameViewController = GameObject.Find("GameView").GetComponent<GameViewController>();
        }

        protected override void Init()
        {
        }

        protected override void OnLoadingRemoved()
        {
            ModuleManager.Instance.EnterModule("xxx", !PluginManager.Instance.IsAdRemovedByIAP);
            var currentLevelName = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Namespace;
            Debug.Log("currentLevelName: " + currentLevelName);
            // The namespace of this class supplies the index from its last character, so "Level2"
            // gives 2; int.Parse throws if that character is not a digit.
            currentLevelIndex = int.Parse(currentLevelName.Substring(currentLevelName.Length - 1, 1));
            ShowSceneLock(currentLevelName, ()=> { StartGame();});
            
        }

        public void StartGame()
        {
            BlockLayer.Show("BlockLayer2");
            gameViewController.gameObject.SetActive(true);
            // The handler is attached before StartPreLoad, so it is in place when preloading ends.
            // It removes the block layer, plays the story, and only in the story's callback starts
            // ShowUI with 0.7.
            gameViewController.OnPreloaded += () =>
            {
                BlockLayer.Remove();
                gameViewController.ShowStory(() => 
                {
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

        public void SetLevelComplete()
        {
            StartCoroutine(ShowLevelComplete());
        }

        System.Collections.IEnumerator ShowLevelComplete()
        {
            // Progress only ever moves forward. If level 2 is finished while the saved map level
            // is already 3 or more, nothing changes; otherwise 3 is saved and also stored in
            // sharedData under "UnlockedMap".
            if (UnlockManager.instance.GetUnlockMapLevel() < currentLevelIndex + 1)
            {
                sharedData["UnlockedMap"] = currentLevelIndex + 1;
                UnlockManager.instance.SetMapLevel(currentLevelIndex + 1);
            }
            UnlockManager.instance.SaveLvCompleteCount();
            AudioManager.Instance.PlaySoundEffect("UI/all_done");            
            levelfinishParticle.Play();
            // Input stays blocked during the 2 s of finish sound and particles.
            BlockLayer.Show("BlockLayer2");
            yield return new WaitForSeconds(2f);
            BlockLayer.Remove();

            // Goes straight to MapPage when all content or the full version is unlocked or every
            // present has been collected; otherwise the present popup opens instead.
            if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion()
                || PresentPopupController.AllPresentGot)
            {
                Loading.Create("MapPage", 0.5f);
            }
            else
            {
                BasePopUp.Show<PresentPopupController>("PresentPopup");
            }
        }
    }
}
