/*
 * Scene manager for Level1, exposed through the static Instance. Awake finds particle systems, the
 * UI controller and the view controller by GameObject name, so objects with those names must exist
 * in the scene. After loading, the level number is parsed from the namespace. Level1 starts
 * straight away, and other names first go through ShowSceneLock. StartGame waits for the view's
 * preload, then plays the story and shows the UI. On completion, the unlocked map level is raised
 * and saved, and the scene either loads the map or shows the present popup.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
namespace Level1
{
    public class LevelPageManager : GamePageManager
    {
        public static LevelPageManager Instance;

        public int currentLevelIndex;
        [Space()]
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
            string currentLevelName = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
            Debug.Log("currentLevelName: " + currentLevelName);
            // Only the last character is parsed. "Level1" gives 1, and a two-digit name such as
            // "Level12" would give 2.
            currentLevelIndex = int.Parse(currentLevelName.Substring(currentLevelName.Length - 1, 1));
            if (currentLevelName == "Level1")
            {
                StartGame();
            }
            else
            {
                ShowSceneLock(currentLevelName, () =>
                {
                    StartGame();
                });
            }
        }

        public void StartGame()
        {
            BlockLayer.Show("BlockLayer2");
            gameViewController.gameObject.SetActive(true);
            // The handler is attached before StartPreLoad, so completion during the preload call
            // is not missed.
            gameViewController.OnPreloaded += () =>
            {
                BlockLayer.Remove();
                //play story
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

        IEnumerator ShowLevelComplete()
        {
            // The stored level only ever increases. With currentLevelIndex 1 and an unlocked level
            // of 1, it becomes 2; an unlocked level of 3 stays at 3.
            if (UnlockManager.instance.GetUnlockMapLevel() < currentLevelIndex + 1)
            {
                BasePageManager.sharedData["UnlockedMap"] = currentLevelIndex + 1;

                UnlockManager.instance.SetMapLevel(currentLevelIndex + 1);
            }
            UnlockManager.instance.SaveLvCompleteCount();
            AudioManager.Instance.PlaySoundEffect("UI/all_done");
            levelfinishParticle.Play();
            BlockLayer.Show("BlockLayer2");
            yield return new WaitForSeconds(2);
            BlockLayer.Remove();

            // Any full unlock, or having every present, goes straight to the map; otherwise the
            // present popup is shown.
            if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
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
