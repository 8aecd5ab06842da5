using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class Level3Tests
    {
        const string ToTool5Game = "wait 18\nclick Tool5\nwait 1\nclick Dropper\nwait 1.2\nclick Dropper\nwait 1.2\nclick Dropper\nwait 3.5";

        static Harness Open()
        {
            var h = new Harness("Level3");
            PlayerPrefs.SetInt("MapLevel", 3);
            return h;
        }

        [Fact]
        public void PlaysThroughAndSavesMapLevel4()
        {
            using var h = Open();
            h.Play(Harness.PlayFile("Level3"));
            Assert.Equal(8, h.Lines.Count(l => l.Contains("text Subtitle:")));
            Assert.InRange(h.TimeOf("sound Sounds/LV3/walk"), h.TimeOf("Take care!"), h.TimeOf("UI/button_common"));
            foreach (var line in new[] { "walk stopped", "Bandage_3", "state 2open_bottle", "Stain RGBA(1.000, 1.000, 1.000, 1.000)",
                "blood_5_4", "Table: active", "painted 0 px", "sound UI/Error", "color_2.png", "veins_3.png", "Main(Clone): active",
                "sound Sounds/LV3/drop", "Fill: active at (-1.50, -4.00, 0.00) scale (1.00", "sound Vo/alanconfirmed", "popup PresentPopup opened" })
                Assert.Contains(line, h.Output);
            foreach (var label in new[] { "100%", "0%", "20%", "80%" })
                Assert.Contains("text Label: " + label + "\n", h.Output);
            // The exit closes the first test-tube popup without finishing tool 5.
            Assert.Equal(2, h.Lines.Count(l => l.EndsWith("popup TesttubePopup closed")));
            Assert.Single(h.Lines, l => l.EndsWith("sound Vo/55"));
            Assert.True(h.TimeOf("sound UI/all_done") > h.TimeOf("sound Vo/55") + 3);
            Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
        }

        // The transfusion (tool 3) before the cotton (tool 2): the label then follows the cotton.
        [Fact]
        public void LabelFollowsEachToolThatReportsProgress()
        {
            using var h = Open();
            var play = Harness.PlayFile("Level3");
            int cotton = play.IndexOf("# 3."), transfusion = play.IndexOf("# 4."), paint = play.IndexOf("# 5.");
            h.Play(play.Substring(0, cotton) + play.Substring(transfusion, paint - transfusion));
            h.Play("click Tool2\nwait 1\ndrag Cotton Bottle\nwait 1\ndrag Cotton Stain 1\nwait 0.5\ndrag Cotton Stain 3\nwait 2");
            h.InOrder("text Label: 100%", "sound Vo/amazing", "text Label: 30%", "text Label: 100%", "sound UI/tool_done");
        }

        [Fact]
        public void BloodIsFoundOnlyWhileTheStickMoves()
        {
            using var h = Open();
            h.Play(ToTool5Game);
            var blood1 = GameObject.Find("Blood1");
            // The stick is idle: the mask put on a blood does not find it.
            GameObject.Find("Mask").GetComponent<Rigidbody2D>().position = blood1.transform.position;
            h.Play("wait 1");
            Assert.NotNull(blood1.GetComponent<Blood>());
            // Held to the left, the mask runs over Blood2 and finds it.
            h.Play("mouse -6 -3 down\nwait 2\nmouse -6 -3 up\nwait 1");
            Assert.Null(GameObject.Find("Blood2").GetComponent<Blood>());
            Assert.NotNull(blood1.GetComponent<Blood>());
            Assert.Equal(Vector3.one, GameObject.Find("Slot1").transform.GetChild(0).localScale);
            Assert.Equal(Vector3.zero, GameObject.Find("Slot2").transform.GetChild(0).localScale);
        }

        [Fact]
        public void PenPaintsOnlyOverTheCanvas()
        {
            using var h = Open();
            // Canvas 4 x 2 at (0, 0) on a 64 x 64 texture: (-1, 0) is pixel (16, 32), (1, 0.5) is (48, 48).
            h.Play("wait 18\nclick Tool4\nwait 1\nmouse -1 0 down\nmouse 3 0 move\nmouse 1 0.5 move\nmouse 1 0.5 up\nmouse 0 -0.5 move");
            var pixels = Object.FindObjectOfType<RenderTexturePainter>().renderTexture.pixels;
            bool Painted(int x, int y) => pixels[y * 64 + x].a > 0;
            Assert.True(Painted(16, 32));
            Assert.True(Painted(48, 48));
            // Off the canvas the stroke ends: nothing at the edge, no line joining the two points.
            Assert.False(Painted(63, 32));
            Assert.False(Painted(32, 40));
            // A move with the button up paints nothing.
            Assert.False(Painted(32, 16));
        }
    }
}
