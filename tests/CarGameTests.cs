/*
 * Drives the CarGame scene through a Harness with scripted commands (waits, key presses, clicks,
 * pause and resume), then checks the recorded output and the state of scene objects. Each test
 * opens its own harness with using, so that harness is disposed when the test ends. Scene objects
 * are looked up with GameObject.Find or Object.FindObjectOfType after the harness is built.
 * References such as the car's transform are kept and read again after later Play calls. Output is
 * searched as text, Lines are counted entry by entry, and TimeOf results are compared to check
 * that events came in the right order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CarGameTests
    {
        [Fact]
        public void DrivesCrashesAndRestarts()
        {
            using var h = new Harness("CarGame");
            var car = GameObject.Find("Car").transform;
            h.Play("wait 7");
            // Seven seconds after the scene starts, the car must sit at y = -3, compared to two
            // decimal places.
            Assert.Equal(-3f, car.position.y, 2);
            Assert.Contains("sound Sound/car_drive", h.Output);
            Assert.Contains("text Label: 0%", h.Output);

            // Holding LeftArrow for one second must move the car about two units left; the same
            // distance to the right is then checked with the "down Right" form, measured from the
            // position after the left move.
            h.Play("key LeftArrow down\nwait 1\nkey LeftArrow up\nwait 0.5");
            float left = car.position.x;
            Assert.InRange(left, -2.2f, -1.9f);
            h.Play("down Right\nwait 1\nup Right\nwait 0.5");
            Assert.InRange(car.position.x - left, 1.9f, 2.2f);

            h.Play("wait 10");
            Assert.Contains("sound Sound/car_crash", h.Output);
            Assert.Contains("popup RestartPopup opened", h.Output);
            // The crash switches Body's sprite frame to index 1, and the restart below must switch
            // it back to 0.
            Assert.Equal(1, GameObject.Find("Body").GetComponent<DisplaySpriteFrames>().displayIndex);

            float crash = h.TimeOf("car_crash");
            h.Play("click No\nwait 1");
            Assert.True(h.TimeOf("popup RestartPopup closed") > crash);
            Assert.Equal(0, GameObject.Find("Body").GetComponent<DisplaySpriteFrames>().displayIndex);
            // Six pooled children under BlockPool after the restart mean the blocks were taken
            // back; the every-second block test expects the same count.
            Assert.Equal(6, GameObject.Find("BlockPool").transform.childCount);
            h.Play("wait 7");
            // Lines ending in the drive sound are counted, so a second drive start after the
            // restart gives 2.
            Assert.Equal(2, h.Lines.Count(l => l.EndsWith("sound Sound/car_drive")));
            Assert.Equal(new Vector3(0, -3, 0), car.position);
        }

        // Yes on the restart popup with a reward ad ready: after the ad the run goes on where it was.
        [Fact]
        public void RewardAdContinuesTheRun()
        {
            using var h = new Harness("CarGame");
            var game = Object.FindObjectOfType<CarGameController>();
            h.Play("wait 17");
            Assert.Contains("popup RestartPopup opened", h.Output);
            float driven = game.totalDriveTime;
            // The reward ad is marked ready only after the popup has opened, just before Yes is
            // clicked.
            PluginManager.SetRewardAdReadyForTest(true);
            h.Play("click Yes\nwait 7");
            Assert.Equal(2, h.Lines.Count(l => l.EndsWith("sound Sound/car_drive")));
            // Over the seven-second wait, drive time must pass its value at the crash by more than
            // one second.
            Assert.True(game.totalDriveTime > driven + 1);
        }

        // A block every second: several are on the road when one hits, and the restart takes them all back.
        [Fact]
        public void RestartTakesEveryBlockOffTheRoad()
        {
            using var h = new Harness("CarGame");
            Object.FindObjectOfType<CarGameController>().createBlockInterval = 1f;
            h.Play("wait 12");
            Assert.Contains("popup RestartPopup opened", h.Output);
            h.Play("click No\nwait 1");
            Assert.Equal(6, GameObject.Find("BlockPool").transform.childCount);
        }

        [Fact]
        public void PausesAndFinishesAfterGameTime()
        {
            using var h = new Harness("CarGame");
            h.Play("wait 7\nkey RightArrow down\nwait 1.5\nkey RightArrow up\nwait 5");
            var game = Object.FindObjectOfType<CarGameController>();
            var road = GameObject.Find("Road1").transform;
            float driven = game.totalDriveTime, y = road.position.y;
            int pooled = GameObject.Find("BlockPool").transform.childCount;

            // During a five-second pause, drive time, road position and the pooled block count
            // must all stay exactly as captured.
            h.Play("pause\nwait 5");
            Assert.Equal(driven, game.totalDriveTime);
            Assert.Equal(y, road.position.y);
            Assert.Equal(pooled, GameObject.Find("BlockPool").transform.childCount);

            h.Play("resume\nwait 70");
            Assert.DoesNotContain("car_crash", h.Output);
            Assert.Contains("popup CongratulationPopup opened", h.Output);
            // The finish log must stay absent until OK is clicked on the congratulation popup.
            Assert.DoesNotContain("car game finished", h.Output);
            h.Play("click OK\nwait 1");
            Assert.Contains("log car game finished", h.Output);
        }
    }
}
