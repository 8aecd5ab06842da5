/*
 * Level 5 is checked through a full playthrough and through a schedule test, with View aliasing
 * Level5.GameViewController. The schedule test keeps one tool reference across several Play calls,
 * so its Complete flag is read on the same object before and after a finished attempt.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using View = Level5.GameViewController;

namespace Tests
{
    public class Level5Tests
    {
        [Fact]
        public void PlaysThroughToMapLevel6()
        {
            using var h = new Harness("Level5");
            UnlockManager.instance.SetMapLevel(5);
            h.Play(Harness.PlayFile("Level5"));
            h.InOrder("text Subtitle: Knock, knock!", "text Subtitle: And read her a story", "sound Sounds/LV5/dooropen",
                "state 2door_open", "state spray", "sound Sounds/LV5/spray", "FloorStain RGBA(1.000, 1.000, 1.000, 0.500)",
                "sound Sounds/LV5/wipe", "text Label: 100%", "FloorStain RGBA(1.000, 1.000, 1.000, 0.000)",
                "popup MakeSchedulePopup opened", "sound Vo/71", "Slot display 1", "popup MakeSchedulePopup closed", "sound UI/tool_done",
                "popup JigsawBookPopup opened", "popup JigsawBookPopup closed", "show book_before: active at (5.00, 2.50, 0.00) scale (1.00, 1.00, 1.00) | Slot display 0",
                "Wardrobe RGBA(1.000, 1.000, 1.000, 1.000) | Slot display 0", "show Skirt: active",
                "show Dress: active at (2.00, -2.00, 0.00) scale (1.00, 1.00, 1.00) | Slot display 0", "state 4door_close",
                "sound Vo/34", "no object sticker_1", "show sticker_2: active", "sound UI/Error", "sound Vo/36",
                "text Subtitle: Thank you", "ParticleSystem stopped", "text Subtitle: We love you", "ParticleSystem playing",
                "text Subtitle: Rest well", "sound UI/all_done", "popup PresentPopup opened", "scene MapPage");
            // Counted by line end: three spray sounds, five tool-done sounds and one error sound.
            Assert.Equal(3, h.Lines.Count(l => l.EndsWith("sound Sounds/LV5/spray")));
            Assert.Equal(5, h.Lines.Count(l => l.EndsWith("sound UI/tool_done")));
            Assert.Single(h.Lines, l => l.EndsWith("sound UI/Error"));
            Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());
        }

        [Fact]
        public void ScheduleClosedEarlyDoesNotCount()
        {
            using var h = new Harness("Level5");
            UnlockManager.instance.SetMapLevel(5);
            // tools[1] is taken before any play, so the Complete checks below read this same
            // object.
            var tool = Object.FindObjectOfType<View>().tools[1];
            // Waits 11 s for the story, opens Tool2, and fills only four of the five slots; the
            // popup must not close by itself.
            h.Play("wait 11\nclick Tool2\nwait 0.5\n" + string.Join("\n", Enumerable.Range(1, 4).Select(i => $"drag Item{i} ItemSlot{i}")) + "\nwait 1");
            Assert.DoesNotContain("popup MakeSchedulePopup closed", h.Output);
            // Closing early shuts the popup but leaves the tool incomplete, with no tool-done
            // sound.
            h.Play("click Close\nwait 3");
            Assert.Contains("popup MakeSchedulePopup closed", h.Output);
            Assert.False(tool.Complete);
            Assert.DoesNotContain("tool_done", h.Output);

            // Reopening and filling all five slots completes the tool.
            h.Play("click Tool2\nwait 0.5\n" + string.Join("\n", Enumerable.Range(1, 5).Select(i => $"drag Item{i} ItemSlot{i}")) + "\nwait 3");
            Assert.True(tool.Complete);
        }
    }
}
