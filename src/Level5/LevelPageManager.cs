/*
 * Runs the Level5 scene. Awake sets the static Instance and finds the particles, UI controller and
 * game view by GameObject name. After loading, the level number is read from the namespace, and
 * StartGame preloads the game view, plays its opening story and brings in the UI. SetLevelComplete
 * runs when the game view's finish story ends. It raises the map unlock, saves the completion
 * count, plays the finish effects and then goes to MapPage or opens the present popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Level5
{
    public class LevelPageManager : GamePageManager
    {
        public static LevelPageManager Instance;

        public int currentLevelIndex;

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

        //Loading面板移除后调用，开始进行游戏战斗
        protected override void OnLoadingRemoved()
        {
            ModuleManager.Instance.EnterModule("xxx", !(PluginManager.Instance.IsAdRemovedByIAP));
            // The namespace of this class gives the level: for Level5 the last character 5 parses
            // to currentLevelIndex 5. Only one character is read, so this works only for
            // single-digit levels. The same string is passed to ShowSceneLock.
            var CurrentScene = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Namespace;
            currentLevelIndex = int.Parse(CurrentScene.Substring(CurrentScene.Length - 1, 1));
            ShowSceneLock(CurrentScene,()=>StartGame());
        }

        public void StartGame()
        {
            BlockLayer.Show("BlockLayer2");
            gameViewController.gameObject.SetActive(true);

            // Added before StartPreLoad so it is in place when preloading completes; BlockLayer
            // stays up until then.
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

        IEnumerator ShowLevelComplete()
        {
            // For level 5 the unlocked map level is raised to 6 only when it is lower, so
            // finishing an earlier level never lowers it.
            if (UnlockManager.instance.GetUnlockMapLevel() < currentLevelIndex + 1)
            {
                sharedData["UnlockedMap"] = currentLevelIndex + 1;
                UnlockManager.instance.SetMapLevel(currentLevelIndex + 1);
            }

            UnlockManager.instance.SaveLvCompleteCount();


            AudioManager.Instance.PlaySoundEffect("UI/all_done");
            levelfinishParticle.Play();
            BlockLayer.Show("BlockLayer2");
            yield return new WaitForSeconds(2.0f);
            BlockLayer.Remove();

            // MapPage loads when everything is unlocked or all presents are claimed; otherwise the
            // present popup opens.
            if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() ||
                PresentPopupController.AllPresentGot)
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
