using System.Linq;
using Level1;
using UnityEngine;
using Xunit;
using Shop = IapPopUp.IapShopType;

namespace Tests
{
    // Level 1 sells locked: the first icon of each second-bar group, the bandage popup's second lid,
    // pen and sticker, Tool6 (Full_Level) and Tool7 (All_Content). Only a test's own call pays.
    public class PaidTests
    {
        // Plays Level 1 through, tapping the sold ice bag first and the sold patch just before the
        // other; while the bandage popup is open, asserts the locks (Tool7 always stays locked).
        static void PlayChecking(Harness h, bool locked)
        {
            var play = Harness.PlayFile("Level1");
            int iceBag = play.IndexOf("click IceBag2"), done = play.IndexOf("click DoneBtn");
            // A tap on the sold bag chooses it and shows its OK button only when paid.
            h.Play(play.Substring(0, iceBag) + "click IceBag1\nshow IceBag1\nshow IceBagOK");
            Assert.EndsWith(locked ? "Toggle off" : "Toggle on", h.Lines[^2]);
            Assert.Contains(locked ? "IceBagOK: inactive" : "IceBagOK: active", h.Lines[^1]);
            h.Play(play.Substring(iceBag, done - iceBag));
            var ui = Object.FindObjectOfType<GameUIController>();
            var icons = ui.SecondIcons.SelectMany(g => g.GetComponentsInChildren<ToolIconButton>(true))
                .Concat(Object.FindObjectOfType<BandagePopupController>().GetComponentsInChildren<ToolIconButton>(true)).ToList();
            Assert.Equal(6, icons.Count);
            foreach (var icon in icons)
                Locked(locked, icon.isLocked, icon);
            var tools = ui.firstBar.GetComponentsInChildren<BaseTool>(true);
            Assert.Equal(7, tools.Length);
            foreach (var tool in tools)
                Locked(tool.name == "Tool7" || tool.name == "Tool6" && locked, tool.isLocked, tool);
            h.Play(play.Substring(done).Replace("click Patch2", "click Patch1\nclick Patch2"));
            // The second choice comes during the first one's pop-in, and the patch still grows to full size.
            Assert.Contains("show PatchDesign: active at (-0.50, -2.00, 0.00) scale (1.00, 1.00, 1.00) | SpriteRenderer Patch2", h.Output);
        }

        static void Locked(bool locked, bool flag, Component item)
        {
            Assert.Equal(locked, flag);
            var badge = item.transform.Find("Lock");
            Assert.Equal(locked, badge != null && badge.gameObject.activeSelf);
        }

        [Fact]
        public void UnpaidShowsAdsKeepsLocksAndOffersThePresent()
        {
            using var h = new Harness("Level1");
            // A replay: finishing level 1 leaves map level 3 as it is.
            UnlockManager.instance.SetMapLevel(3);
            PlayChecking(h, true);
            Assert.Contains("log module xxx ads=true", h.Output);
            h.InOrder("sound UI/all_done", "popup PresentPopup opened", "popup PresentPopup closed", "scene MapPage");
            Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        }

        [Fact]
        public void PaidUnlocksWhatIsSoldAndGoesStraightToTheMap()
        {
            using var h = new Harness("Level1");
            IapPopUp.SetPurchasedForTest(Shop.All_Content, true);
            IapPopUp.SetPurchasedForTest(Shop.Full_Level, true);
            PluginManager.SetAdRemovedForTest(true);
            PlayChecking(h, false);
            Assert.Contains("log module xxx ads=false", h.Output);
            Assert.DoesNotContain("PresentPopup", h.Output);
            // MapPage after the 2 s celebration and the 0.5 s loading, with nothing in between.
            Assert.Equal(2.5f, h.TimeOf("scene MapPage") - h.TimeOf("sound UI/all_done"), 1);
        }
    }
}
