/*
 * Plays scenes that nothing else in the code opens, each through a Harness driven by its
 * example/play file or by an inline command string, then checks the printed lines. InOrder
 * requires each expected part to appear in a later line than the previous match, so the lists fix
 * an order but allow other lines in between. TimeOf reads the bracketed game time of the first
 * matching line only, so each time gap compares first occurrences.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // The scenes for the parts nothing in the code opens, each played with its example/play file.
    public class ExtrasTests
    {
        [Fact]
        public void ComputerUnlocksAfterOneWrongCode()
        {
            using var h = new Harness("UnlockComputerPopup").Play(Harness.PlayFile("UnlockComputerPopup"));
            h.InOrder("log 726242", "text Display: 123456", "text Display: ERROR", "log 862369", "text Display: 862369",
                "sound UI/shiny", "text Display: LOGIN SUCCESSFUL", "ParticleSystem playing", "popup UnlockComputerPopup closed");
            // The display never runs on past six typed keys, and no digit is appended to the ERROR
            // text.
            Assert.DoesNotContain("1234567", h.Output);
            Assert.DoesNotContain("ERROR8", h.Output);
            Assert.DoesNotContain("show UnlockComputerPopup: active at (0.00, 0.00", h.Output);
            // The popup stays open for at least one second of game time after the success sound.
            Assert.True(h.TimeOf("popup UnlockComputerPopup closed") - h.TimeOf("sound UI/shiny") >= 1f);
        }

        // A wrong code while the first one is still flashing: the new code flashes once that flash ends.
        [Fact]
        public void WrongCodeDuringTheFlashFlashesTheNewCode()
        {
            using var h = new Harness("UnlockComputerPopup").Play("wait 0.5\nclick Key1\nclick Go\nwait 5");
            // Collects the lines that end in "log" and six digits, which are the codes the popup
            // logs; exactly two are expected, and the second must come after the first ERROR
            // flash.
            var codes = h.Lines.Where(l => Regex.IsMatch(l, @"log \d{6}$")).ToList();
            Assert.Equal(2, codes.Count);
            Assert.True(h.TimeOf(codes[1]) > h.TimeOf("text Display: ERROR"));
        }

        [Fact]
        public void PimplePopsAndPopupCloses()
        {
            using var h = new Harness("PopPimplePopup").Play(Harness.PlayFile("PopPimplePopup"));
            h.InOrder("sound Sounds/LV4/pimple", "show Glove: inactive", "Animator state pop", "missed click Pimple",
                "sound UI/shiny", "ParticleSystem playing", "popup PopPimplePopup closed");
            // The reward sound waits at least one second after the pop sound.
            Assert.True(h.TimeOf("sound UI/shiny") - h.TimeOf("sound Sounds/LV4/pimple") >= 1f);
        }

        [Fact]
        public void Level2FinishStoryRuns()
        {
            using var h = new Harness("Level2FinishStory").Play(Harness.PlayFile("Level2FinishStory"));
            // The last entry checks that Mia's sprite is reported black and opaque only after the
            // story logs its end.
            h.InOrder("sound Vo/59", "sound Vo/60", "sound Vo/61", "text Subtitle: Let's keep looking.",
                "log Level2 finish story ended", "SpriteRenderer Mia RGBA(0.000, 0.000, 0.000, 1.000)");
        }
    }
}
