using Bone2D;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // The parts that nothing in this code opens: each scene builds only what the missing caller needs
    // and does what it would do (opens the popup over its level's view, starts the story).
    public static class Extras
    {
        public static void Register()
        {
            Host.RegisterScene("UnlockComputerPopup", UnlockComputer);
            Host.RegisterScene("PopPimplePopup", PopPimple);
            Host.RegisterScene("Level2FinishStory", Level2FinishStory);
            Host.RegisterPrefab("UnlockComputerPopup", UnlockComputerPrefab);
            Host.RegisterPrefab("PopPimplePopup", PopPimplePrefab);
        }

        // The level's view that the popup waits on, preloaded as the level's page manager does. The page
        // manager stays inactive (its Awake would look up the whole level); only its Instance is set.
        static void UnlockComputer()
        {
            Canvas();
            var view = Obj<Level2.GameViewController>("GameView");
            var page = Obj("LevelPage");
            page.SetActive(false);
            Level2.LevelPageManager.Instance = page.AddComponent<Level2.LevelPageManager>();
            Level2.LevelPageManager.Instance.gameViewController = view;
            view.StartPreLoad();
            BasePopUp.Show<UnlockComputerPopupController>("UnlockComputerPopup");
        }

        static void PopPimple()
        {
            Canvas();
            var view = Obj<Level3.GameViewController>("GameView");
            var page = Obj("LevelPage");
            page.SetActive(false);
            Level3.LevelPageManager.Instance = page.AddComponent<Level3.LevelPageManager>();
            Level3.LevelPageManager.Instance.gameViewController = view;
            view.StartPreLoad();
            BasePopUp.Show<PopPimplePopupController>("PopPimplePopup");
        }

        // Keypad: child 0 deletes, child n+1 types n.
        static GameObject UnlockComputerPrefab()
        {
            var root = Ui("UnlockComputerPopup").gameObject;
            var popup = root.AddComponent<UnlockComputerPopupController>();
            popup.buttonsParent = Ui("Keypad", root, 0, -1).rectTransform;
            Ui<Button>("Delete", popup.buttonsParent.gameObject, 1, -1.5f);
            for (int n = 0; n < 10; n++)
                Ui<Button>("Key" + n, popup.buttonsParent.gameObject, n == 0 ? 0 : (n - 1) % 3 - 1, n == 0 ? -1.5f : 1.5f - (n - 1) / 3);
            popup.displayText = Text("Display", root, 0, 2);
            popup.btnGo = Ui<Button>("Go", root, 2, -2.5f);
            popup.doneParticle = Obj<ParticleSystem>("DoneParticle", root);
            return root;
        }

        static GameObject PopPimplePrefab()
        {
            var root = Ui("PopPimplePopup").gameObject;
            var popup = root.AddComponent<PopPimplePopupController>();
            var pimple = Ui("Pimple", root);
            popup.pimple = pimple.gameObject.AddComponent<Armature>();
            popup.pimple.animNames = new[] { "pop" };
            pimple.gameObject.AddComponent<Button>().onClick.AddListener(pimple.TapPimple);
            popup.glove = Ui<Armature>("Glove", root, 1, 1);
            popup.doneParticle = Obj<ParticleSystem>("DoneParticle", root);
            return root;
        }

        // A click wired with the tapped Image as its argument (a delegate on the Image, so a copy calls its copy).
        static void TapPimple(this Image pimple)
        {
            pimple.GetComponentInParent<PopPimplePopupController>().OnPopPimp(pimple);
        }

        // The play button on the computer calls OnPlayRecord (Alen's recorded message); the end is logged.
        static void Level2FinishStory()
        {
            var canvas = Canvas();
            var box = Subtitle(canvas);
            box.gameObject.SetActive(false);
            var story = Story<Level2.LevelFinishStory>("FinishStory", null, box);
            var root = story.gameObject;
            story.storybg = Sprite("StoryBg", root);
            story.computerArmature = Sprite("Computer", root).gameObject.AddComponent<Armature>();
            story.mainArmature = Obj<SkeletonAnimation>("Alen", root, 0, 1);
            story.miaHandArmature = Sprite("MiaHand", root, 2, -2).gameObject.AddComponent<Armature>();
            story.miaArmature = Sprite("Mia", root, -4, 0).gameObject.AddComponent<Armature>();
            foreach (var hidden in new Component[] { story.mainArmature, story.miaHandArmature, story.miaArmature })
                hidden.transform.localScale = Vector3.zero;
            Button("PlayRecord", canvas, 0, 3, story.OnPlayRecord);
            story.OnStoryEnd += () => Debug.Log("Level2 finish story ended");
            story.StartStory();
        }
    }
}
