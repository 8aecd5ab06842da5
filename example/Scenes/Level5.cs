using Bone2D;
using Level5;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // Level 5: Grandma is sick at home. Tool 1 sprays the floor stain and becomes the towel that
    // wipes it, tool 2 opens the schedule popup, tool 3 dropped on the shelf opens the book jigsaw,
    // tool 4 opens the wardrobe and its skirt goes on Grandma's dress, tool 5 opens the sticker bar.
    public static class Level5Scene
    {
        public static void Register()
        {
            Host.RegisterScene("Level5", Scene);
            Host.RegisterPrefab("MakeSchedulePopup", SchedulePopup);
            Host.RegisterPrefab("JigsawBookPopup", BookPopup);
        }

        static void Scene()
        {
            var canvas = LevelCanvas();
            var ui = canvas.AddComponent<GameUIController>();
            var box = Subtitle(canvas);
            var progress = Obj<ProgressIndicator>("Progress", canvas, 0, 4);
            progress.bar = Ui("Bar", progress.gameObject);
            progress.bar.gameObject.SetActive(false);
            progress.label = Text("Label", progress.gameObject);

            var view = Obj<GameViewController>("GameView");
            var root = view.gameObject;
            Obj<LevelPageManager>("LevelPage");
            view.container = Obj("Container", root).transform;
            var house = view.container.gameObject;
            view.mainArmature = Sprite("House", house).gameObject.AddComponent<Armature>();
            var book = Obj<Slot>("book_before", Obj("slots", view.mainArmature.gameObject), 5, 2.5f);
            Sprite("Book", book.gameObject);
            book.displayIndex = -1;

            // The stain is sprayed on its slot and wiped on its child; the wardrobe and the dress show
            // their display 0 (open, skirt on) when a tool is dropped on them.
            var stain = Sprite("FloorStain", house, -2, -3).gameObject;
            stain.AddComponent<Slot>();
            var wipe = Obj("Wipe", stain);
            var shelf = Sprite("Shelf", house, 5, 2).gameObject;
            var wardrobe = Sprite("Wardrobe", house, -5, 1).gameObject.AddComponent<Slot>();
            Sprite("WardrobeOpen", wardrobe.gameObject);
            wardrobe.displayIndex = -1;
            var grandma = Sprite("Grandma", house, 2, -1).gameObject;
            var dress = Obj<Slot>("Dress", grandma, 0, -1);
            Sprite("DressSkirt", dress.gameObject);
            dress.displayIndex = -1;
            // Stickers stay where they are dropped on Grandma (UI layer); elsewhere they go.
            var area = Obj("StickerArea", grandma);
            area.layer = LayerMask.NameToLayer("UI");
            Box(area, 3, 4, true);
            view.stickerContainer = Obj("StickerContainer", grandma, 0, -1).transform;

            var start = view.startStory = Story<LevelStartStory>("StartStory", root, box);
            start.mainArmature = Sprite("Kids", start.gameObject, -4, 0).gameObject.AddComponent<Armature>();
            var finish = view.finishStory = Story<LevelFinishStory>("FinishStory", root, box);
            finish.mainArmature = Sprite("Family", finish.gameObject, 0, 0).gameObject.AddComponent<Armature>();
            finish.loveParticle = Obj<ParticleSystem>("LoveParticle", finish.gameObject);
            finish.transform.localScale = Vector3.zero;
            finish.enabled = false;

            // The first bar: child 0 is its background, then the five tools, the towel and the skirt.
            var bar = Ui("FirstBar", canvas, -90, 0).gameObject;
            Ui("Bg", bar);
            var targets = new GameObject[] { stain, null, shelf, wardrobe.gameObject, null };
            var tools = new CollisionTriggerTool[5];
            for (int i = 0; i < 5; i++)
            {
                var check = Ui<UIToolCompleteCheck>("Tool" + (i + 1), bar, 0, 3 - 1.5f * i);
                check.clickTool = i == 1 || i == 4;
                tools[i] = Drag(check.gameObject, canvas, targets[i] == null ? new Collider2D[0] : new Collider2D[] { Box(targets[i], 2, 2, true) });
            }
            view.tools = System.Array.ConvertAll(tools, t => t.GetComponent<UIToolCompleteCheck>());
            var spray = Ui<Armature>("SprayArm", tools[0].gameObject);
            spray.animNames = new[] { "standby", "spray" };
            spray.clipLengths = new[] { 1f, 3.2f };
            Obj<ParticleSystem>("SprayParticle", tools[0].gameObject);
            tools[0].onHover.AddListener(view.OnTool1Hover);
            tools[1].onClick.AddListener(view.OnTool2Click);
            tools[2].onHover.AddListener(view.OnTool3Hover);
            tools[3].onHover.AddListener(view.OnTool4Hover);
            tools[4].onClick.AddListener(t => view.OnTool5Click());
            view.toolTowel = Ui("Towel", bar, 0, 3).rectTransform;
            var towel = Drag(view.toolTowel.gameObject, canvas, Box(wipe, 2, 1, true));
            towel.repeatHover = true;
            towel.loopSound = "Sounds/LV5/wipe";
            // The hand tips that the view shows end when their tool reaches its target.
            towel.onHover.AddListener(t => ui.HideHandTip());
            towel.onHover.AddListener(view.OnTowelHover);
            view.toolSkirt = Ui("Skirt", bar, 0, -1.5f).rectTransform;
            var skirt = Drag(view.toolSkirt.gameObject, canvas, Box(dress.gameObject, 1, 1, true));
            skirt.onHover.AddListener(t => ui.HideHandTip());
            skirt.onHover.AddListener(view.OnTool4Hover);
            view.toolTowel.gameObject.SetActive(false);
            view.toolSkirt.gameObject.SetActive(false);

            // The second bar holds the sticker icons; its close button is the stickers' confirm.
            var second = SecondBar(canvas);
            Button("CloseBtn", second, 0, 4, () =>
            {
                view.OnStickerConfirmed();
                ui.HideSecondBar();
            });
            var stickers = Ui<ToggleGroup>("StickerBar", canvas);
            for (int i = 1; i <= 4; i++)
            {
                var toggle = Ui<Toggle>("Sticker" + i, stickers.gameObject, 0, 2 - i);
                toggle.group = stickers;
                Ui("Icon", toggle.gameObject).sprite = Resources.Load<Sprite>("sticker_" + i);
                toggle.onValueChanged.AddListener(on =>
                {
                    if (on)
                        view.AddSticker(toggle.gameObject);
                });
            }
            ui.SecondIcons = new[] { (RectTransform)stickers.transform };
        }

        // Five items (Item1..5) to drop on their slots (ItemSlot1..5), which then show the item.
        static GameObject SchedulePopup()
        {
            var p = Ui<MakeSchedulePopupController>("MakeSchedulePopup");
            var root = p.gameObject;
            p.doneParticle = Obj<ParticleSystem>("DoneParticle", root);
            for (int i = 1; i <= 5; i++)
            {
                var slot = Ui<Slot>("ItemSlot" + i, root, i * 2 - 6, 1.5f);
                Ui("Empty", slot.gameObject);
                Ui("Placed", slot.gameObject);
                slot.displayIndex = 0;
                Drag(Ui("Item" + i, root, i * 2 - 6, -2).gameObject, null, Box(slot.gameObject, 1, 1, true)).onHover.AddListener(p.OnItemHover);
            }
            Button("Close", root, 6, 4, p.Close);
            return root;
        }

        // The book cover in four pieces (BookPiece1..4), each dropped on its place (BookPlace1..4).
        static GameObject BookPopup()
        {
            var p = Ui<JigsawSecondPopController>("JigsawBookPopup");
            var root = p.gameObject;
            for (int i = 0; i < 4; i++)
            {
                var place = Ui("BookPlace" + (i + 1), root, i % 2 - 0.5f, 1.5f - i / 2);
                Drag(Ui("BookPiece" + (i + 1), root, i * 2 - 3, -3).gameObject, null, Box(place.gameObject, 1, 1, true));
            }
            Button("Close", root, 6, 4, p.Close);
            return root;
        }
    }
}
