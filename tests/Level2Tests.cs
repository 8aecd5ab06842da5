/*
 * Level 2 needs map level 2 to be set after the scene is opened; without it, the level logs as
 * locked and returns to the map. At waits 18.5 s for the story, taps a tool and waits 1.2 s for
 * its popup, and then each test plays commands inside that popup and checks where objects end up.
 * The full playthrough checks the order of every step, the five tool-done sounds and the saved map
 * level 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class Level2Tests
    {
        // Level 2 open, the story over, the tool tapped and its popup shown.
        static Harness At(string tool)
        {
            var h = new Harness("Level2");
            UnlockManager.instance.SetMapLevel(2);
            // 18.5 s covers the opening story, so the tap reaches a tool that already responds.
            return h.Play("wait 18.5\nclick " + tool + "\nwait 1.2");
        }

        [Fact]
        public void PlaysThroughToMapLevel3()
        {
            using var h = new Harness("Level2");
            UnlockManager.instance.SetMapLevel(2);
            h.Play(Harness.PlayFile("Level2"));
            h.InOrder("sound Vo/21", "text Subtitle: Detective", "sound Vo/29", "show FirstBar: active",
                "show Foam3: active", "show Brush: active", "text Label: 33%", "text Label: 67%", "text Label: 100%",
                "sound Vo/30", "sound UI/tool_done", "show Foam1: inactive", "show Brush: inactive",
                "popup JigsawCulturePopup opened", "popup JigsawCulturePopup closed", "sound UI/tool_done",
                "show Dust: active at (2.00, 1.00, 0.00) scale (1.00, 1.00, 1.00) | Image Dust RGBA(1.000, 1.000, 1.000, 0.000)",
                "Image Dust RGBA(1.000, 1.000, 1.000, 1.000)", "show Tweezers: active", "sound UI/tweezer",
                "show Item: active at (-4.00, 1.00, 0.00) scale (1.00, 1.00, 1.00) | Image Hair", "Image none",
                "popup ObtainEvidencePopup closed", "sound UI/tool_done", "missed drag Blood1",
                "popup SeperateEvidencePopup closed", "sound UI/tool_done", "popup CuvettePopup opened",
                "DisplayGameObjects display 2", "show Drawing", "DisplayGameObjects display 1", "material _Hue 22",
                "SpriteRenderer Sticker2 RGBA(0.500", "show Sticker1: active", "no object Sticker2",
                "text Info: Delete it?", "display 0", "display -1", "painted 0 px", "_Hue 0", "no object Sticker1",
                "popup CuvettePopup closed", "sound UI/all_done", "popup PresentPopup opened", "scene MapPage");
            // For each show Drawing line, takes the second-to-last space-separated word as the
            // painted pixel count; for example, "... painted 93 px" gives 93.
            var drawn = h.Lines.Where(l => l.Contains("show Drawing")).Select(l => int.Parse(l.Split(' ')[^2])).ToArray();
            // The first drawing has 1 px, a later stroke adds more, and the third drawing is empty
            // after the clear.
            Assert.True(drawn[0] == 1 && drawn[1] > 1 && drawn[2] == 0, h.Output);
            Assert.Equal(5, h.Lines.Count(l => l.EndsWith("sound UI/tool_done")));
            Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        }

        [Fact]
        public void StaysLockedBeforeMapLevel2()
        {
            // No map level is set, so the level is still locked.
            using var h = new Harness("Level2").Play("wait 2");
            h.InOrder("log Level2 is locked", "scene MapPage");
            Assert.DoesNotContain("Vo/21", h.Output);
        }

        [Fact]
        public void JigsawPieceOnAnotherPlaceGoesBack()
        {
            // After 0.6 s, Piece1 is back at its start (3.00, -2.50); no reward plays and the
            // popup stays open.
            using var h = At("Tool2").Play("drag Piece1 Place2\nwait 0.6\nshow Piece1\nwait 2");
            Assert.Contains("show Piece1: active at (3.00, -2.50", h.Output);
            Assert.DoesNotContain("shiny", h.Output);
            Assert.DoesNotContain("JigsawCulturePopup closed", h.Output);
        }

        [Fact]
        public void TweezersHoldOnePieceAtATime()
        {
            // The magnifier reveals three items first, then the tweezers take Hair and try Fibre
            // while Hair is still held.
            using var h = At("Tool3").Play("drag Magnifier Hair\ndrag Magnifier Fibre\ndrag Magnifier Dust\nwait 1.2\n"
                + "drag Tweezers Hair\ndrag Tweezers Fibre\nshow Item\nshow Fibre\nwait 2");
            // Only one tweezer sound plays: the second grab is refused.
            Assert.Single(h.Lines, l => l.Contains("sound UI/tweezer"));
            // Item holds Hair while Fibre stays at its place at full alpha.
            h.InOrder("Image Hair", "show Fibre: active at (-1.00, 2.00, 0.00) scale (1.00, 1.00, 1.00) | Image Fibre RGBA(1.000, 1.000, 1.000, 1.000)");
            Assert.DoesNotContain("ObtainEvidencePopup closed", h.Output);
        }

        [Fact]
        public void EvidenceOnTheWrongPlateGoesBack()
        {
            // Blood1 dropped on the fibre plate returns to (-3.00, 2.00) without a reward.
            using var h = At("Tool4").Play("drag Magnifier Plate\nwait 0.8\ndrag Blood1 FibrePlate\nwait 1\nshow Blood1");
            Assert.Contains("show Blood1: active at (-3.00, 2.00", h.Output);
            Assert.DoesNotContain("shiny", h.Output);
        }

        [Fact]
        public void CuvetteTakes20StickersDrawsOnLidBarAndKeepsAllWhenClearDeclined()
        {
            // Sticker_1 is tapped 21 times; the container stops at 20 and the extra tap gives one
            // Error sound. The stroke on the sticker tab paints 0 px, and declining the clear
            // keeps the stickers.
            using var h = At("Tool5").Play("click StickerTab\nwait 1.2" + string.Concat(Enumerable.Repeat("\nclick Sticker_1", 21))
                + "\nmouse -1 0 down\nmouse 1 1 move\nmouse 1 1 up\nshow Drawing\nclick ClearBtn\nwait 0.5\nclick No\nwait 0.5");
            // The popup is looked up once, so the later check reads the same container after the
            // lid stroke.
            var popup = Object.FindObjectOfType<CuvettePopupController>();
            Assert.Equal(20, popup.stickerContainer.childCount);
            Assert.Single(h.Lines, l => l.Contains("sound UI/Error"));
            Assert.Contains("painted 0 px", h.Output);
            Assert.Contains("popup AlertPopup closed", h.Output);
            h.Play("click LidTab\nwait 1.2\nmouse -1 0 down\nmouse 1 1 move\nmouse 1 1 up\nshow Drawing");
            Assert.Equal(20, popup.stickerContainer.childCount);
            // Only the last Drawing line, after the lid stroke, must show painted pixels.
            Assert.DoesNotContain("painted 0 px", h.Lines.Last(l => l.Contains("show Drawing")));
        }
    }
}
