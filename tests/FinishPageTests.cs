using UnityEngine;
using Xunit;

namespace Tests
{
    public class FinishPageTests
    {
        [Fact]
        public void PlaysThroughToSetLevelComplete()
        {
            using var h = new Harness("FinishPage");
            h.Play(Harness.PlayFile("FinishPage"));
            h.InOrder("sound UI/RopeSwing", "sound Vo/81", "text Subtitle: We helped", "sound Vo/82",
                "text Subtitle: And you caught", "sound Vo/83", "log The End", "sound UI/all_done",
                "ParticleSystem playing", "scene MapPage");
            // The tap skipped line 1 before its end, SkipBtn skipped line 4.
            Assert.InRange(h.TimeOf("sound Vo/82"), 1f, 1.5f);
            Assert.DoesNotContain("Vo/84", h.Output);
            Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount", 0));
        }

        // Taps before the story has begun do nothing; the story then plays and ends as usual.
        [Fact]
        public void EarlyTapsLeaveTheStoryToPlay()
        {
            using var h = new Harness("FinishPage");
            h.Play("wait 0.05\nclick SkipBtn\nclick Subtitle\nwait 10");
            h.InOrder("sound Vo/81", "sound Vo/84", "log The End", "scene MapPage");
        }
    }
}
