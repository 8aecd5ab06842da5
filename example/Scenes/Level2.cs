/*
 * Builds the Level2 scene and four popup prefabs in code, and registers each builder with Host
 * under the name it is looked up by. Scene lays out the canvas UI: a progress indicator, the
 * second bar and a first bar of five tools. It also lays out the game view: three dirt marks with
 * hidden foam, a dragged soap tool, a brush that starts hidden, and four tap tools, all wired to
 * the view's handlers. Each popup builder creates a root with its controller, fills the
 * controller's fields with the objects it makes and points their events at controller methods,
 * then returns the root.
 */
using Bone2D;
using Level2;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // Level 2: the break-in at the shop. Tool 1 (soap) foams the three dirty marks, the brush rubs the
    // foam away; tools 2-5 are tapped and open their popups: the culture jigsaw, taking the evidence
    // with magnifier and tweezers, sorting it onto the blood and fibre plates, and decorating a cuvette.
    public static class Level2Scene
    {
        /// <summary>
        /// Only hands Host the builder delegates, and nothing is built here, so this must run
        /// before anything asks Host for "Level2" or one of these popup names.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("Level2", Scene);
            Host.RegisterPrefab("JigsawCulturePopup", Jigsaw);
            Host.RegisterPrefab("ObtainEvidencePopup", Obtain);
            Host.RegisterPrefab("SeperateEvidencePopup", Seperate);
            Host.RegisterPrefab("CuvettePopup", Cuvette);
        }

        static void Scene()
        {
            var canvas = LevelCanvas();
            var ui = canvas.AddComponent<GameUIController>();
            // Gives the controller an empty array of second-bar icon groups rather than leaving
            // the field unset, since this level has none.
            ui.SecondIcons = new RectTransform[0];
            SecondBar(canvas);
            // Progress sits at (0, 5); its bar starts inactive, so only the label shows at first.
            var progress = Obj<ProgressIndicator>("Progress", canvas, 0, 5);
            progress.bar = Ui("Bar", progress.gameObject);
            progress.bar.gameObject.SetActive(false);
            progress.label = Text("Label", progress.gameObject);

            var view = Obj<GameViewController>("GameView");
            var root = view.gameObject;
            view.container = Obj("Container", root).transform;
            // The story is both stored on the view and kept locally so its armature can be added;
            // its subtitle box is made on the canvas.
            var start = view.startStory = Story<LevelStartStory>("StartStory", root, Subtitle(canvas));
            start.mainArmature = Sprite("StoryArmature", start.gameObject).gameObject.AddComponent<Armature>();

            // Dirty marks on the floor, each with its foam (child 0, hidden until soaped).
            var dirt = new Collider2D[3];
            var foam = new Collider2D[3];
            // Dirt i sits at x = i*3-3 and y = -2 + i%2, giving (-3,-2), (0,-1), (3,-2); each foam
            // is made at (0,0) under its dirt so it covers the mark exactly.
            for (int i = 0; i < 3; i++)
            {
                dirt[i] = Box(Sprite("Dirt" + (i + 1), view.container.gameObject, i * 3 - 3, -2 + i % 2, "Dirt").gameObject);
                foam[i] = Box(Sprite("Foam" + (i + 1), dirt[i].gameObject, 0, 0, "Foam").gameObject);
                foam[i].gameObject.SetActive(false);
            }

            var bar = Ui("FirstBar", canvas, -90, 0).gameObject;
            Ui("Bg", bar);
            var tools = view.tools = new UIToolCompleteCheck[5];
            for (int i = 0; i < 5; i++)
            {
                // The background is made first so the tools follow it as children; y = 4 - i*2
                // stacks them at 4, 2, 0, -2, -4. Only tool 1 is not a click tool, because the
                // soap is dragged.
                tools[i] = Ui<UIToolCompleteCheck>("Tool" + (i + 1), bar, 0, 4 - i * 2);
                tools[i].clickTool = i > 0;
            }
            // The soap drags within the canvas, and its targets are the three dirt colliders;
            // onAllCovered reports to the view once the soap step is finished.
            var soap = tools[0].gameObject.AddComponent<FoamTool>();
            soap.drager = tools[0].gameObject.AddComponent<UGUIDrag>();
            soap.drager.dragParent = canvas.transform;
            soap.targetColliders = dirt;
            soap.onHover.AddListener(view.OnTool1Hover);
            soap.onAllCovered.AddListener(view.OnSoapToolCompelete);

            // The brush targets the foam colliders, not the dirt, so it only acts where soap has
            // left foam; it starts inactive and the view reaches it through brushTool.
            var brush = Drag(Ui("Brush", canvas, -5, -4).gameObject, null, foam);
            brush.repeatHover = true;
            brush.loopSound = "Sound/brush";
            brush.onHover.AddListener(view.OnBrushHover);
            brush.onHover.AddListener(t => ui.HideHandTip());
            brush.gameObject.AddComponent<FoamCleanTool>();
            brush.gameObject.SetActive(false);
            view.brushTool = (RectTransform)brush.transform;

            // Index 0 stays null because tool 1 is the soap, so taps[i] matches Tool(i+1); only
            // OnTool2Click takes the tool argument, while the others are wrapped to drop it.
            var taps = new CollisionTriggerTool[5];
            for (int i = 1; i < 5; i++)
                taps[i] = tools[i].gameObject.AddComponent<CollisionTriggerTool>();
            taps[1].onClick.AddListener(view.OnTool2Click);
            taps[2].onClick.AddListener(t => view.OnTool3Click());
            taps[3].onClick.AddListener(t => view.OnTool4Click());
            taps[4].onClick.AddListener(t => view.OnTool5Click());

            Obj<LevelPageManager>("LevelPageManager");
        }

        // Four pieces of the culture picture, each dropped on its own place.
        static GameObject Jigsaw()
        {
            // Place i sits at x = i*2-3 (-3, -1, 1, 3) while Piece i starts at x = (3-i)*2-3, so
            // the order is reversed: Piece1 starts under Place4 and must cross the row.
            var root = Ui<JigsawSecondPopController>("JigsawCulturePopup").gameObject;
            for (int i = 0; i < 4; i++)
            {
                var place = Box(Ui("Place" + (i + 1), root, i * 2 - 3, 1.5f).gameObject, 1.5f, 1.5f, true);
                Drag(Ui("Piece" + (i + 1), root, (3 - i) * 2 - 3, -2.5f).gameObject, null, place);
            }
            return root;
        }

        // Three hidden pieces: the magnifier shows them, the tweezers take each to the plate.
        static GameObject Obtain()
        {
            var root = Ui("ObtainEvidencePopup").gameObject;
            var popup = root.AddComponent<ObtainEvidencePopupController>();
            // Popup creates the hand tip and done particle under this root and hands them back
            // through the out fields.
            Popup(popup, out popup.handTip, out popup.doneParticle);
            var plate = popup.plate = Ui<TweezerPlate>("Plate", root, 5, -3);
            // Slots 0-2 hold the three pieces and slot 3 the plate. The magnifier gets only 0-2,
            // while the tweezers get all four, so only they can reach the plate.
            var targets = new Collider2D[4];
            targets[3] = Box(plate.gameObject, 2, 1.5f, true);
            plate.gameObject.SetActive(false);
            var names = new[] { "Hair", "Fibre", "Dust" };
            for (int i = 0; i < 3; i++)
            {
                var piece = Ui(names[i], root, i * 3 - 4, 1 + i % 2);
                piece.sprite = Resources.Load<Sprite>(names[i]);
                // Alpha 0 leaves the piece fully transparent while its collider stays in place;
                // the pieces sit at (-4,1), (-1,2), (2,1).
                piece.color = new Color(1, 1, 1, 0);
                targets[i] = Box(piece.gameObject, 1, 1, true);
            }
            var mag = Drag(Ui("Magnifier", root, -6, -3).gameObject, null, targets[0], targets[1], targets[2]);
            mag.onHover.AddListener(popup.OnMagHoverTarget);
            popup.magTool = (RectTransform)mag.transform;

            // Slides in by 300 once the evidence is found; child 0 is the rig holding the picked item.
            var tweezers = Ui("Tweezers", root, -297, -3).gameObject;
            // The item image sits at (0, 1), the same spot as the Tip used as the drag trigger
            // point, so a picked item shows at the point that touches targets.
            var arm = Obj<Armature>("Arm", tweezers);
            arm.gameObject.AddComponent<TweezerLogic>().tweezerItemImage = Ui("Item", arm.gameObject, 0, 1);
            var tool = Drag(tweezers, null, targets);
            tool.drager.triggerPos = Obj("Tip", tweezers, 0, 1).transform;
            tool.onHover.AddListener(popup.OnTweezerHoverTarget);
            popup.tweezerTool = (RectTransform)tweezers.transform;
            return root;
        }

        // Five items on the plate; after the magnifier they can be dragged onto the blood or fibre plate.
        static GameObject Seperate()
        {
            var root = Ui("SeperateEvidencePopup").gameObject;
            var popup = root.AddComponent<SeperateEvidencePopupController>();
            Popup(popup, out popup.handTip, out popup.doneParticle);
            var plate = Ui("Plate", root, 0, 2);
            popup.plate = plate.rectTransform;
            var blood = Box(Ui("BloodPlate", root, -4, -3).gameObject, 2, 1.5f, true);
            var fibre = Box(Ui("FibrePlate", root, 4, -3).gameObject, 2, 1.5f, true);
            popup.bloodPlate = (RectTransform)blood.transform;
            popup.fyberPlate = (RectTransform)fibre.transform;
            // An item goes to the blood plate when its name starts with 'B' and to the fibre plate
            // otherwise, so "Fibre2" targets fibre. Items sit at x = i-2, one apart on the plate.
            var names = new[] { "Blood1", "Fibre1", "Blood2", "Fibre2", "Fibre3" };
            for (int i = 0; i < 5; i++)
            {
                var item = Ui(names[i], plate.gameObject, i - 2, 0);
                item.raycastTarget = false;
                Drag(item.gameObject, null, names[i][0] == 'B' ? blood : fibre).onHover.AddListener(popup.OnEvudebceHover);
            }
            // A single 5 by 1 box over the plate spans all five items, so the magnifier needs only
            // the plate as its target.
            var mag = Drag(Ui("Magnifier", root, -6, 0).gameObject, null, Box(plate.gameObject, 5, 1, true));
            mag.onHover.AddListener(popup.OnMagHover);
            popup.magTool = (RectTransform)mag.transform;
            return root;
        }

        /// <summary>
        /// Shared by the evidence popups: the hand tip starts inactive, and both objects become
        /// children of the popup.
        /// </summary>
        static void Popup(BasePopUp popup, out RectTransform handTip, out ParticleSystem done)
        {
            handTip = Ui("HandTip", popup.gameObject).rectTransform;
            handTip.gameObject.SetActive(false);
            done = Obj<ParticleSystem>("DoneParticle", popup.gameObject);
        }

        // The cuvette with its lid, pattern, drawing canvas (on the UI layer) and stickers; tabs call
        // in the four bars: lids and pens, patterns, background colours, stickers.
        static GameObject Cuvette()
        {
            var root = Ui("CuvettePopup").gameObject;
            var popup = root.AddComponent<CuvettePopupController>();
            // The cuvette sprite and the controller hold the same Material instance, so settings
            // the controller puts on bandageMat show on the cuvette.
            popup.bandageMat = new Material();
            var cuvette = Sprite("Cuvette", root, 0, 0.5f);
            cuvette.material = popup.bandageMat;
            popup.lid = Obj<DisplayGameObjects>("Lid", root, 0, 3.5f);
            popup.patt = Obj<DisplayGameObjects>("Pattern", root, 0, 0.5f);
            // Lid0 is the only lid shown at start, and every pattern starts hidden.
            for (int i = 0; i < 3; i++)
            {
                Sprite("Lid" + i, popup.lid.gameObject).gameObject.SetActive(i == 0);
                Sprite("Pattern" + i, popup.patt.gameObject).gameObject.SetActive(false);
            }
            popup.bandagePaint = Obj<RenderTexturePainter>("Drawing", root, 0, 0.5f);
            popup.bandagePaint.gameObject.layer = LayerMask.NameToLayer("UI");
            // Drawing and stickers share the cuvette's offset (0, 0.5), so they line up with it;
            // the 3 by 5 box is the drawing area.
            Box(popup.bandagePaint.gameObject, 3, 5);
            popup.stickerContainer = Obj("Stickers", root, 0, 0.5f).transform;
            popup.secondContent = Ui("Content", Ui("SecondBar", root, 0, -4.5f).gameObject).rectTransform;

            var bars = new RectTransform[4];
            string[] tabs = { "LidTab", "PatternTab", "ColorTab", "StickerTab" };
            for (int i = 0; i < 4; i++)
            {
                // Each bar is named from its tab, so "LidTab" makes "LidIcons". Tabs stack at x 7,
                // y = 3, 1.5, 0, -1.5, and each passes its bar to ShowSecondBar.
                bars[i] = Ui(tabs[i].Replace("Tab", "Icons"), root).rectTransform;
                Button<RectTransform>(tabs[i], root, 7, 3 - i * 1.5f, popup.ShowSecondBar, bars[i]);
            }
            popup.lidIcons = bars[0];
            popup.patternIcons = bars[1];
            popup.colorIcons = bars[2];
            popup.stickerIcons = bars[3];
            // The lid bar holds two groups, Lids and Pens, so one tab serves both lid choices and
            // pen colours.
            var lids = Ui("Lids", bars[0].gameObject).gameObject;
            var pens = Ui("Pens", bars[0].gameObject).gameObject;
            for (int i = 0; i < 3; i++)
            {
                Button<GameObject>("Lid_" + i, lids, i - 5, 0, popup.ChangeLid);
                Button<GameObject>("Pattern_" + i, bars[1].gameObject, i - 1, 0, popup.ChangePattern);
                var sticker = Button<GameObject>("Sticker_" + (i + 1), bars[3].gameObject, i - 1, 0, popup.AddSticker);
                Ui("Icon", sticker.gameObject).sprite = Resources.Load<Sprite>("Sticker" + (i + 1));
            }
            // x is read from Pens' child count at each call, so the spacing follows how many
            // buttons Pens already holds.
            foreach (var pen in new[] { "-1", "1", "6", "10" })
                Button<GameObject>("Pen_" + pen, pens, pens.transform.childCount - 1, 0, popup.ChangePenColor);
            // x = i-7 spreads the 15 colours from -7 to 7, centred on the bar.
            for (int i = 0; i < 15; i++)
                Button<GameObject>("Color_" + i, bars[2].gameObject, i - 7, 0, popup.ChangeBgColor);
            // Clear and Close share the tabs' column at x 7, below and above them.
            Button("ClearBtn", root, 7, -3.5f, popup.ClearAll);
            Button("CloseBtn", root, 7, 4.5f, popup.Close);
            return root;
        }
    }
}
