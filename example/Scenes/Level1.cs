using System;
using Bone2D;
using Level1;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // Level 1: Eric was pushed over. After the start story he slides in; the five tools of the first
    // bar are dragged onto him: ice bag (Forehead), tweezers (Thorn1, Thorn2), stethoscope (Foot, opens the
    // bandage popup), ointment (Scrape), band-aid (Cut). Bars 0..2 of the second bar choose the ice bag,
    // the ointment and the patch; a choice shows the bar's OK button.
    public static class Level1Scene
    {
        public static void Register()
        {
            Host.RegisterScene("Level1", Scene);
            Host.RegisterPrefab("FootBandagePopup", BandagePopup);
        }

        static void Scene()
        {
            var canvas = LevelCanvas();
            var ui = canvas.AddComponent<GameUIController>();

            var view = Obj<GameViewController>("GameView");
            var root = view.gameObject;
            view.container = Obj("Container", root).transform;
            var eric = Sprite("Eric", view.container.gameObject, 7.68f).gameObject;
            view.mainArmature = eric.AddComponent<Armature>();
            Sprite("SwollenEye", Obj<Slot>("closeeye2", Obj("slots", eric), 0.3f, 3).gameObject);
            var head = Box(Obj("Forehead", eric, 0, 3), 1.5f, 1.5f, true);
            var thorns = new Collider2D[2];
            for (int i = 0; i < 2; i++)
                thorns[i] = Box(Sprite("Thorn" + (i + 1), Obj<Slot>("Splinter" + (i + 1), eric, -1 - i, -i).gameObject).gameObject, 0.4f, 0.4f, true);
            var foot = Box(Obj("Foot", eric, 1, -3), 1, 1, true);
            var scrape = Box(Sprite("Scrape", Obj<Slot>("Wound", eric, 1, 0.5f).gameObject).gameObject, 0.8f, 0.8f, true);
            var cut = Box(Obj("Cut", eric, -0.5f, -2), 0.6f, 0.6f, true);
            Sprite("PatchDesign", cut.gameObject);
            Sprite("Blood", cut.gameObject);

            // The bandage the popup's design is copied onto.
            view.bandage = Obj("Bandage", eric, 1, -3).transform;
            view.bandagePainter = view.bandage.gameObject.AddComponent<RenderTexturePainter>();
            view.bandagePattern = Sprite("BandagePattern", view.bandage.gameObject);
            view.bandageContainer = Obj("BandageStickers", view.bandage.gameObject).transform;
            view.bandage.gameObject.SetActive(false);
            view.plate = Sprite("Plate", root, 4, -3).gameObject.AddComponent<TweezerPlate>();
            view.plate.gameObject.SetActive(false);

            // The first bar: child 0 is its background, children 1..5 the tools.
            var bar = Ui("FirstBar", canvas, -90, 0).gameObject;
            Ui("BarBg", bar);
            view.tools = new UIToolCompleteCheck[5];
            Tool(view, bar, 1, view.OnTool1Hover, head);
            var tweezers = Tool(view, bar, 2, view.OnTool2Hover, thorns);
            var pick = Ui<Armature>("Pick", tweezers);
            pick.gameObject.AddComponent<TweezerLogic>().tweezerItemImage = Ui("Held", pick.gameObject);
            Tip(tweezers, 0, -0.5f);
            var stethoscope = Tool(view, bar, 3, view.OnTool3Hover, foot);
            Ui("Listen", Ui("Chestpiece", stethoscope).gameObject).gameObject.SetActive(false);
            var ointment = Tool(view, bar, 4, view.OnTool4Hover, scrape);
            var cream = Obj<Slot>("Cream", Ui<Armature>("Tube", ointment).gameObject);
            Sprite("Cream1", cream.gameObject);
            Sprite("Cream2", cream.gameObject).gameObject.SetActive(false);
            view.ointmentParent = cream.transform;
            Tip(ointment, 0, -0.5f);
            var bandAid = Tool(view, bar, 5, view.OnTool5Hover, cut);
            Ui<Armature>("Needle", bandAid);
            Tip(bandAid, 0, -0.5f);
            // Tools 6 and 7 are sold locked: tool 6 with the full version, tool 7 with all content.
            foreach (var shop in new[] { IapPopUp.IapShopType.Full_Level, IapPopUp.IapShopType.All_Content })
            {
                var sold = Ui<BaseTool>("Tool" + (6 + (int)shop), bar, 0, -6 - 2 * (int)shop);
                sold.iapShopType = shop;
                sold.isLocked = true;
                Ui("Lock", sold.gameObject);
            }

            var second = SecondBar(canvas);
            Button("CloseBtn", second, 0, 4, ui.HideSecondBar).gameObject.SetActive(false);
            ui.SecondIcons = new[]
            {
                Icons(canvas, second, "IceBag", view.ChangeIceBag, () => { ui.HideSecondBar(); view.StartIceBagAnimation(); }),
                Icons(canvas, second, "Ointment", view.ChangeOintment, () => { ui.HideSecondBar(); view.OnOintmentConfirmed(); }),
                Icons(canvas, second, "Patch", view.ChangePatch, () => { ui.HideSecondBar(); view.StartNeedleAnimation(); })
            };

            var box = Subtitle(canvas);
            var start = view.startStory = Story<LevelStartStory>("StartStory", root, box);
            start.storybg = Sprite("StoryBg", start.gameObject);
            start.mainArmature = Sprite("StoryCast", start.gameObject).gameObject.AddComponent<Armature>();
            Button("SkipBtn", start.gameObject, 7, 4, start.SkipAll);
            start.gameObject.SetActive(false);
            var finish = view.finishStory = Story<LevelFinishStory>("FinishStory", root, box);
            finish.storybg = Sprite("FinishBg", finish.gameObject);
            finish.mainArmature = Sprite("FinishCast", finish.gameObject).gameObject.AddComponent<Armature>();
            finish.transform.localScale = Vector3.zero;
            finish.enabled = false;

            Obj<LevelPageManager>("LevelPageManager");
        }

        // A bar tool (Tool1..Tool5): dragged out onto the canvas, hovering `targets`.
        static GameObject Tool(GameViewController view, GameObject bar, int n, UnityAction<CollisionTriggerTool> hover, params Collider2D[] targets)
        {
            var go = Ui("Tool" + n, bar, 0, 6 - 2 * n).gameObject;
            view.tools[n - 1] = go.AddComponent<UIToolCompleteCheck>();
            Drag(go, bar.transform.parent.gameObject, targets).onHover.AddListener(hover);
            return go;
        }

        static void Tip(GameObject tool, float x, float y)
        {
            tool.GetComponent<UGUIDrag>().triggerPos = Obj("Tip", tool, x, y).transform;
        }

        // A sold icon, locked until paid: a ToolIconButton with its "Lock" badge.
        static void Lock(GameObject icon)
        {
            icon.AddComponent<ToolIconButton>().isLocked = true;
            Ui("Lock", icon);
        }

        // A second-bar group of two toggles (child 1 of each is the chosen icon, the first is sold
        // locked); a choice calls `choose` and shows the OK button, which calls `confirm`.
        static RectTransform Icons(GameObject canvas, GameObject second, string name, Action<GameObject> choose, UnityAction confirm)
        {
            var ok = Button(name + "OK", second, 0, -4, confirm).gameObject;
            ok.SetActive(false);
            var group = Ui<ToggleGroup>(name + "s", canvas);
            for (int i = 1; i <= 2; i++)
            {
                var toggle = Ui<Toggle>(name + i, group.gameObject, 0, 2 * i - 3);
                toggle.group = group;
                Ui("Bg", toggle.gameObject);
                Ui("Icon", toggle.gameObject).sprite = Resources.Load<Sprite>(name + i);
                if (i == 1)
                    Lock(toggle.gameObject);
                toggle.onValueChanged.AddListener(on => { if (on) choose(toggle.gameObject); });
                toggle.onValueChanged.AddListener(ok.SetActive);
            }
            return (RectTransform)group.transform;
        }

        // The foot bandage popup: a painter canvas (layer UI, where stickers may lie), lids, patterns,
        // pen colours and stickers, each group called in by its button; Done closes it.
        static GameObject BandagePopup()
        {
            var popup = Ui<BandagePopupController>("FootBandagePopup");
            var root = popup.gameObject;
            popup.bandagePaint = Obj<RenderTexturePainter>("Paint", root);
            popup.bandagePaint.gameObject.layer = LayerMask.NameToLayer("UI");
            Box(popup.bandagePaint.gameObject, 4, 2, true);
            popup.bandageMat = new Material();
            popup.pattern = Sprite("Pattern", root);
            popup.patt = Obj<DisplayGameObjects>("Patterns", root);
            popup.lid = Obj<DisplayGameObjects>("Lids", root);
            popup.stickerContainer = Obj("Stickers", root).transform;
            popup.secondContent = Ui("Content", Ui("Viewport", root, 0, -3).gameObject).rectTransform;
            popup.lidIcons = Group(popup, popup.lid.gameObject, "Lid", popup.ChangeLid);
            popup.patternIcons = Group(popup, popup.patt.gameObject, "Pattern", popup.ChangePattern);
            popup.colorIcons = Group(popup, null, "Pen", popup.ChangePenColor);
            popup.stickerIcons = Group(popup, null, "Sticker", popup.AddSticker);
            Button("DoneBtn", root, 3, 3, popup.Close);
            return root;
        }

        // Icons NameBtn_1, NameBtn_2 (each with an "Icon" Name1, Name2; NameBtn_2 sold locked but the
        // pattern's), called in by NamesBtn; `shows` gets the displays Name1, Name2.
        static RectTransform Group(CuvettePopupController popup, GameObject shows, string name, UnityAction<GameObject> choose)
        {
            var group = Ui(name + "Icons", popup.gameObject, 0, -3).rectTransform;
            for (int i = 1; i <= 2; i++)
            {
                var icon = Button(name + "Btn_" + i, group.gameObject, 2 * i - 3, 0, choose).gameObject;
                Ui("Icon", icon).sprite = Resources.Load<Sprite>(name + i);
                if (i == 2 && name != "Pattern")
                    Lock(icon);
                if (shows != null)
                    Sprite(name + i, shows);
            }
            Button<RectTransform>(name + "sBtn", popup.gameObject, -4, 2, popup.ShowSecondBar, group);
            return group;
        }
    }
}
