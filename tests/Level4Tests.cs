/*
 * Level 4 is played once through its play file after map level 4 is set, and the order of the
 * story, hat search, tool finish, arrest and closing celebration is checked, along with the saved
 * map level 5.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class Level4Tests
    {
        // The play file also taps beside the hat first: that tap must find nothing.
        [Fact]
        public void PlaysThroughToMapLevel5()
        {
            using var h = new Harness("Level4");
            UnlockManager.instance.SetMapLevel(4);
            h.Play(Harness.PlayFile("Level4"));
            h.InOrder("sound UI/RopeSwing", "sound Vo/56", "text Subtitle: Allan is hiding",
                "show BottomUI: active", "show HomeBtn: active at (0.00, -60.00", "show GameView", "show FingerUITip: active",
                "show Icons1: active", "show HatMark: inactive", "sound UI/shiny", "show HatMark: active",
                "sound UI/shiny", "sound UI/shiny", "sound UI/tool_done", "tooldone_fullscreen: active at (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00) | ParticleSystem playing",
                "sound Sounds/LV4/handcuffs", "no object AllenArrest", "Animator state 62", "sound Vo/62",
                "sound Sounds/LV4/struggle", "sound Vo/63", "Animator state 63", "sound UI/all_done",
                "leveldone: active at (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00) | ParticleSystem playing",
                "popup PresentPopup opened", "scene MapPage");
            // Exactly two GameView show lines: the first is reported disabled during the story,
            // and the second is not.
            Assert.Equal(new[] { true, false }, h.Lines.Where(l => l.Contains("show GameView")).Select(l => l.Contains("disabled")));
            Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
        }
    }
}
