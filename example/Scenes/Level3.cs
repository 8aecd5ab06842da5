using Bone2D;
using Level3;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // Level 3: Allan's cut arm. Tool 1 bandage (three taps on the arm), tool 2 cotton (the plate with
    // the cotton and the bottle), tool 3 needle and the test tube on the transfusion (five taps),
    // tool 4 plaster (WoundPastPaintPopup), tool 5 blood test (TesttubePopup with the find-blood game).
    public static class Level3Scene
    {
        public static void Register()
        {
            Host.RegisterScene("Level3", Scene);
            Host.RegisterPrefab("WoundPastPaintPopup", PaintPopup);
            Host.RegisterPrefab("TesttubePopup", TubePopup);
        }

        static void Scene()
        {
            var canvas = LevelCanvas();
            var ui = canvas.AddComponent<GameUIController>();
            ui.SecondIcons = new RectTransform[0];
            Ui("CloseBtn", SecondBar(canvas));
            ui.handClickTip = Ui("HandClickTip", canvas).rectTransform;
            ui.handClickTip.gameObject.SetActive(false);
            var box = Subtitle(canvas);

            var view = Obj<GameViewController>("GameView");
            var root = view.gameObject;
            Obj<LevelPageManager>("LevelPage");
            var progress = view.progress = Obj<ProgressIndicator>("Progress", canvas, 0, 4);
            progress.bar = Ui("Bar", progress.gameObject);
            progress.bar.gameObject.SetActive(false);
            progress.label = Text("Label", progress.gameObject);

            var start = view.startStory = Story<LevelStartStory>("StartStory", root, box);
            start.mainArmature = Sprite("Doctor", start.gameObject, -4, 0).gameObject.AddComponent<Armature>();
            start.allanArmature = Sprite("Allan", root, 4, 0).gameObject.AddComponent<Armature>();
            start.allanArmature.transform.localScale = Vector3.zero;
            var finish = view.finishStory = Story<LevelFinishStory>("FinishStory", root, box);
            finish.transform.localScale = Vector3.zero;
            finish.mainArmature = Sprite("Computer", finish.gameObject, 0, 2).gameObject.AddComponent<Armature>();

            // The arm: the bandage slot, the stain the cotton cleans (its child is the dirt), the vein
            // with the transfusion growing out of it, the wound with its arrow.
            var arm = Sprite("Arm", root).gameObject;
            arm.AddComponent<SpriteTouch>().enabled = false;
            var bandage = Frames("Bandage", Obj("slots", arm), -2, 0, 4, -1);
            var stain = Sprite("Stain", arm, -0.5f, 1.5f);
            stain.color = new Color(1, 1, 1, 0);
            Sprite("Dirt", stain.gameObject);
            var vein = Sprite("Vein", arm, 1, -0.5f).gameObject;
            var transfusion = view.transfusion = Sprite("Transfusion", vein, 0, -1.5f).gameObject.AddComponent<Armature>();
            transfusion.transform.localScale = Vector3.zero;
            view.transfusionTouch = transfusion.gameObject.AddComponent<SpriteTouch>();
            Frames("blood_5", Obj("slots", transfusion.gameObject), 0, 0, 5, -1);
            var wound = Sprite("Wound", arm, 2.5f, 1).gameObject;
            Sprite("Arrow", wound, 0, 1);
            view.transfusionTable = Sprite("Table", root, 5, -3).gameObject.AddComponent<Armature>();

            // The plate slides in with the cotton and the bottle; the cotton dips in the bottle, then rubs the arm.
            view.plate = Ui("Plate", canvas, 584, 0).rectTransform;
            view.alcohol = Ui<Armature>("Bottle", view.plate.gameObject, 1, 0);
            var cotton = Ui("Cotton", view.plate.gameObject, -1, 0).gameObject;
            var toBottle = Drag(cotton, canvas, Box(view.alcohol.gameObject));
            toBottle.onHover.AddListener(view.OnCottonHoverBottle);
            var toArm = cotton.AddComponent<CollisionTriggerTool>();
            toArm.drager = toBottle.drager;
            toArm.targetColliders = new Collider2D[] { Box(stain.gameObject) };
            toArm.repeatHover = true;
            toArm.onHover.AddListener(view.OnCottonHoverArm);
            view.tool3Testtube = Ui("TestTube", canvas, 3, -2).rectTransform;
            view.tool3Testtube.gameObject.SetActive(false);
            var testtube = Drag(view.tool3Testtube.gameObject, canvas, Box(transfusion.gameObject));
            testtube.onHover.AddListener(t => ui.HideHandTip());
            testtube.onHover.AddListener(view.OnTesttubeHover);

            // The first bar: child 0 is its background, then the five tools.
            var bar = Ui("FirstBar", canvas, -90, 0).gameObject;
            Ui("Bg", bar);
            var tools = new CollisionTriggerTool[5];
            var targets = new GameObject[] { bandage.gameObject, null, vein, wound, null };
            for (int i = 0; i < 5; i++)
            {
                var check = Ui<UIToolCompleteCheck>("Tool" + (i + 1), bar, 0, 3 - 1.5f * i);
                check.clickTool = i == 1 || i == 3 || i == 4;
                tools[i] = targets[i] == null ? Drag(check.gameObject, canvas) : Drag(check.gameObject, canvas, Box(targets[i], 1, 1, true));
            }
            view.tools = System.Array.ConvertAll(tools, t => t.GetComponent<UIToolCompleteCheck>());
            tools[0].onHover.AddListener(view.OnTool1Hover);
            tools[1].onClick.AddListener(view.OnTool2Click);
            tools[2].onHover.AddListener(view.OnTool3Hover);
            // The hand tips that the view shows end when their tool reaches its target.
            tools[3].onHover.AddListener(t => ui.HideHandTip());
            tools[3].onHover.AddListener(view.OnTool4Hover);
            tools[3].onClick.AddListener(t => view.OnTool4Click());
            tools[3].gameObject.AddComponent<DisplaySpriteFrames>().frames = new[] { Resources.Load<Sprite>("Tool4"), Resources.Load<Sprite>("Tool4_plaster") };
            tools[4].onClick.AddListener(view.OnTool5Click);
        }

        // A slot showing one of `count` sprite frames (name_0, name_1...), frame `index` at first.
        static Slot Frames(string name, GameObject parent, float x, float y, int count, int index)
        {
            var go = Sprite(name, parent, x, y).gameObject;
            var frames = go.AddComponent<DisplaySpriteFrames>();
            frames.frames = new Sprite[count];
            for (int i = 0; i < count; i++)
                frames.frames[i] = Resources.Load<Sprite>(name + "_" + i);
            var slot = go.AddComponent<Slot>();
            slot.displayIndex = index;
            return slot;
        }

        // The plaster (Main: background colour, pattern, drawing, stickers) over the painting canvas
        // (UI layer), four bars chosen by tabs, and the clear and done buttons.
        static GameObject PaintPopup()
        {
            var root = Ui("WoundPastPaintPopup").gameObject;
            var p = root.AddComponent<WoundPastPaintPopupController>();
            var main = Obj("Main", root);
            p.mainBody = main.transform;
            p.colorBody = Sprite("ColorBody", main);
            p.pattern = Sprite("Pattern", main);
            p.paintCanvasSpriteRender = Sprite("Paint", main);
            p.stickerContainer = Obj("StickersContainer", main).transform;
            p.colorMat = p.colorBody.material = new Material();
            p.canvasPaint = Obj<RenderTexturePainter>("PaintCanvas", root);
            p.canvasPaint.gameObject.layer = LayerMask.NameToLayer("UI");
            Box(p.canvasPaint.gameObject, 4, 2);
            p.secondContent = Ui("Content", root, 0, -3.5f).rectTransform;
            p.pencilIcons = Icons(root, "Pen", 16, p.ChangePenColor);
            p.colorIcons = Icons(root, "Color", 15, p.ChangeBgColor);
            p.patternIcons = Icons(root, "Veins", 6, p.ChangePattern);
            p.stickerIcons = Icons(root, "Sticker", 6, p.AddSticker);
            var tabs = new[] { p.pencilIcons, p.colorIcons, p.patternIcons, p.stickerIcons };
            for (int i = 0; i < 4; i++)
                Button(tabs[i].name.Replace("Bar", "Tab"), root, -6, 3 - i, p.ShowSecondBar, tabs[i]);
            Button("ClearBtn", root, 6, 3, p.ClearAll);
            Button("DoneBtn", root, 6, 2, p.Close);
            return root;
        }

        // A bar of buttons name_1.. (pens: name_-1 first, the many-coloured pen); each calls `call` with itself.
        static RectTransform Icons(GameObject root, string name, int count, UnityEngine.Events.UnityAction<GameObject> call)
        {
            var bar = Ui(name + "Bar", root).rectTransform;
            int first = name == "Pen" ? 0 : 1;
            for (int i = 0; i < count; i++)
            {
                var b = Button(name + "_" + (i + first == 0 ? -1 : i + first), bar.gameObject, i * 0.6f - 4, 0, call);
                Ui("Icon", b.gameObject).sprite = Resources.Load<Sprite>(name + (i + first));
            }
            return bar;
        }

        // The dropper and the tube (an armature with the dropper head and the two blood slots), then
        // the find-blood game: a joystick moves the mask over three Bloods, found ones fill the bottom slots.
        static GameObject TubePopup()
        {
            var root = Ui("TesttubePopup").gameObject;
            var p = root.AddComponent<TesttubePopupController>();
            p.handClickTip = Ui("HandClickTip", root).rectTransform;
            p.handClickTip.gameObject.SetActive(false);
            p.doneParticle = Obj<ParticleSystem>("DoneParticle", root);
            p.mainArmature = Sprite("Tube", root, -3, 0).gameObject.AddComponent<Armature>();
            var slots = Obj("slots", p.mainArmature.gameObject);
            Ui<UITouchScale>("Dropper", Obj("dropper_head", Obj("dropper_head", slots)), 0, 1);
            Frames("blood_1_5", slots, 0, 0, 4, -1);
            Frames("blood_2_4", slots, 0, 1, 4, 0);

            var game = p.findBloodGame = Ui<FindBloodGame>("FindBloodGame", root);
            var g = game.gameObject;
            g.SetActive(false);
            game.joystick = Ui<JoystickController>("Joystick", g, -5, -3);
            var mask = Sprite("Mask", g);
            Box(mask.gameObject, 1, 1, true);
            game.maskBody = mask.gameObject.AddComponent<Rigidbody2D>();
            game.bloodMask = mask.gameObject.AddComponent<BloodMask>();
            game.bloodParent = Obj("Bloods", g).transform;
            var at = new[] { new Vector2(2.5f, 0), new Vector2(-2.5f, 0), new Vector2(-4, 2.5f) };
            game.bottom = Ui("Bottom", g, 0, -4).rectTransform;
            for (int i = 0; i < 3; i++)
            {
                var blood = Sprite("Blood" + (i + 1), game.bloodParent.gameObject, at[i].x, at[i].y, "Blood").gameObject;
                Box(blood, 1, 1, true);
                blood.AddComponent<Rigidbody2D>();
                blood.AddComponent<Blood>();
                blood.SetActive(false);
                Ui("Fill", Ui("Slot" + (i + 1), game.bottom.gameObject, i * 1.5f - 1.5f, 0).gameObject).transform.localScale = Vector3.zero;
            }
            Button("Exit", g, 6, 4, game.Close);
            return root;
        }
    }
}
