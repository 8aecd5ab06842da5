using Bone2D;
using Level4;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // Level 4: Allan hides in the room; the player taps his three hidden things (Hat, Bag, Shoe),
    // each marked in the bottom panel, then the arrest story plays.
    public static class Level4Scene
    {
        public static void Register()
        {
            Host.RegisterScene("Level4", Scene);
        }

        static void Scene()
        {
            var canvas = LevelCanvas();
            var ui = canvas.AddComponent<GameUIController>();
            Ui("FingerUITip", canvas, 0, -1).gameObject.SetActive(false);

            var view = Obj<GameViewController>("GameView");
            var root = view.gameObject;
            root.AddComponent<SpriteLayerInputManager>().enabled = false;
            view.container = Obj("Container", root).transform;
            var main = Sprite("MainArmature", view.container.gameObject).gameObject.AddComponent<Armature>();
            view.mainArmature = main;

            // The bottom panel lists the hidden things; a mark shows on each one found.
            var bottom = Ui("BottomUI", canvas, 0, -4);
            bottom.gameObject.SetActive(false);
            ui.bottomUI = bottom.rectTransform;
            var hidden = view.hiddenSelecUI = bottom.gameObject.AddComponent<HiddenSelectUI>();
            var names = new[] { "Hat", "Bag", "Shoe" };
            var at = new[] { new Vector2(-5, 2), new Vector2(4, -2), new Vector2(6, 3) };
            hidden.items = new SpriteTouch[3];
            hidden.marks = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                var item = Sprite(names[i], view.container.gameObject, at[i].x, at[i].y);
                Box(item.gameObject);
                hidden.items[i] = item.gameObject.AddComponent<SpriteTouch>();
                hidden.marks[i] = Ui(names[i] + "Mark", bottom.gameObject, i * 2 - 2, 0).gameObject;
                hidden.marks[i].SetActive(false);
            }

            // Tool 5 in the first bar opens the second bar's group 1; the bar is called in by its button.
            var firstBar = Ui("FirstBar", canvas, -90, 0);
            var tool5 = Ui<UIToolCompleteCheck>("Tool5", firstBar.gameObject, 0, -2);
            tool5.clickTool = true;
            tool5.gameObject.AddComponent<CollisionTriggerTool>().onClick.AddListener(t => view.OnTool5Clicked());
            view.tools = new[] { tool5 };
            Button("ToolsBtn", bottom.gameObject, 6, 0, ui.ShowFirstBar);

            var second = SecondBar(canvas);
            // HideSecondBar hides the close button; choosing an icon brings it back.
            var close = Button("CloseBtn", second, 0, 4, ui.HideSecondBar).gameObject;
            ui.SecondIcons = new RectTransform[2];
            for (int i = 0; i < 2; i++)
            {
                var icons = Ui<ToggleGroup>("Icons" + i, canvas);
                var icon = Ui<Toggle>("Icon" + i, icons.gameObject);
                icon.group = icons;
                icon.onValueChanged.AddListener(on => close.SetActive(true));
                ui.SecondIcons[i] = (RectTransform)icons.transform;
            }

            var box = Subtitle(canvas);
            var start = view.startStory = Story<LevelStartStory>("StartStory", root, box);
            start.mainArmature = main;
            var finish = view.finishStory = Story<LevelFinishStory>("FinishStory", root, box);
            finish.mainArmature = main;
            finish.allenArrestArmature = Sprite("AllenArrest", finish.gameObject).gameObject.AddComponent<Armature>();
            finish.transform.localScale = Vector3.zero;
            finish.enabled = false;

            Obj<LevelPageManager>("LevelPageManager");
        }
    }
}
