/*
 * Level 1 is played from its play file, and the printed lines, counts, saved map level and
 * LvCompleteCount are checked. A second test slices the same file at its "# 1." and "# 2."
 * markers, so a tool can be tried out of turn with useToolInOrder switched on.
 */
using System.Linq;
using Level1;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class Level1Tests
    {
        [Fact]
        public void PlaysThroughToMapLevel2()
        {
            using var h = new Harness("Level1");
            h.Play(Harness.PlayFile("Level1"));
            // Entries joined with " | " match a whole show line, so each one checks an object's
            // position, scale and component state at a single moment.
            h.InOrder("sound Vo/1", "text Subtitle: Look!", "sound Vo/2", "sound Sounds/LV1/bg_lv1", "show Eric: active at (0.00, 0.00",
                "sound Sounds/LV1/towel", "sound Vo/10", "Image IceBag2", "Slot display -1",
                "sound UI/tweezer", "show Plate: active", "sound UI/tweezer", "sound Vo/11",
                "sound Vo/13", "popup FootBandagePopup opened", "popup FootBandagePopup closed",
                "show Bandage: active at (1.00, -3.00, 0.00) scale (1.00, 1.00, 1.00) | RenderTexturePainter painted 93 px", "show BandagePattern: active at (1.00, -3.00, 0.00) scale (1.00, 1.00, 1.00) | SpriteRenderer Pattern2 ", "show Sticker1: active",
                "sound Sounds/LV1/squeezecream", "Scrape RGBA(0.000, 0.000, 0.000, 0.000)",
                "sound Sounds/LV1/needle", "log Animation Done", "sound Vo/16", "SpriteRenderer Patch2",
                "text Subtitle: Thank you, doctor!", "text Subtitle: I will follow the clues!",
                "sound UI/all_done", "popup PresentPopup opened", "popup PresentPopup closed", "scene MapPage");
            Assert.DoesNotContain("sound Vo/3", h.Output);
            // EndsWith counts only the lines that end with the sound, so exactly five tool-done
            // sounds must play.
            Assert.Equal(5, h.Lines.Count(l => l.EndsWith("sound UI/tool_done")));
            // The third argument is a precision of one decimal place, so the present popup opens
            // about 2 s after all_done.
            Assert.Equal(2f, h.TimeOf("popup PresentPopup opened") - h.TimeOf("sound UI/all_done"), 1);
            Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
            Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount", 0));
        }

        // With useToolInOrder a tool cannot be used before the ones above it are done.
        [Fact]
        public void ToolsInOrderWaitForTheToolBefore()
        {
            using var h = new Harness("Level1");
            var view = Object.FindObjectOfType<GameViewController>();
            view.useToolInOrder = true;
            // Skip(1) leaves only tools[0] touchable, which is the starting state the order rule
            // expects.
            foreach (var tool in view.tools.Skip(1))
                tool.SetTouchEnable(false);
            var play = Harness.PlayFile("Level1");
            // The play file must contain both markers, "# 1." before "# 2."; a missing marker
            // gives -1 and breaks the Substring calls below.
            int iceBag = play.IndexOf("# 1."), tweezers = play.IndexOf("# 2.");
            // Plays everything before the ice-bag step, then drags Tool3 onto the foot too early.
            h.Play(play.Substring(0, iceBag) + "drag Tool3 Foot\nwait 3");
            // Plays the ice-bag step and tries Tool3 again while tool 2 is still unfinished.
            h.Play(play.Substring(iceBag, tweezers - iceBag) + "drag Tool3 Foot\nwait 3");
            // Vo/13 never plays because Tool3 did nothing, while Vo/10 shows that the ice bag
            // finished and enabled only the next tool.
            Assert.DoesNotContain("sound Vo/13", h.Output);
            Assert.Contains("sound Vo/10", h.Output);
            Assert.True(view.tools[1].touchEnable);
            Assert.False(view.tools[2].touchEnable);
            // The tweezers, now enabled, work as soon as they are dragged to a thorn.
            h.Play("drag Tool2 Thorn1\nwait 3");
            Assert.Contains("sound UI/tweezer", h.Output);
        }
    }
}
