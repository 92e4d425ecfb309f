/*
 * Tests what the license changes. In trial the name-order picker is locked and the buy prompts
 * lead to the Marketplace. In the full version the list and search follow the chosen name order,
 * and that choice survives a trip to the backup page. Each test sets the static
 * LicenseInformation.Paid flag as needed, and Dispose puts it back to false because the flag
 * outlives the test instance. The last test covers the about prompt and its Marketplace, email and
 * web links.
 */
using System;
using Microsoft.Phone.Marketplace;
using Xunit;

namespace Safehouse.Tests
{
    public class LicenseTests : PhoneTest, IDisposable
    {
        public LicenseTests()
        {
            SetPassword("abc");
        }

        public void Dispose()
        {
            LicenseInformation.Paid = false;
        }

        private void FullVersion()
        {
            // Paid is set before the restart and login so that the app starts up under the
            // full-version license.
            LicenseInformation.Paid = true;
            Login("abc");
        }

        [Fact]
        public void TrialDisablesTheNameOrderAndOffersToBuy()
        {
            Run("tap 设置", "pick listPicker 1");
            string screen = Show();
            // In trial the picker stays disabled on index 0, even after an attempt to pick 1.
            Assert.Contains("ListPicker listPicker (disabled):\n  [0]* ", screen.Replace("\r", ""));
            Assert.Contains("Button buyfullversion_btn: buy full version", screen);
            Assert.Contains("TextBlock infoblock: The name order can be changed in the full version.", screen);
            // The buy button asks first: answering cancel launches no Marketplace task, and
            // answering ok launches the detail page.
            Assert.DoesNotContain("MarketplaceDetailTask", Run("answer cancel", "tap buyfullversion_btn"));
            Assert.Contains("MarketplaceDetailTask", Run("answer ok", "tap buyfullversion_btn"));
            Login("abc");
            Run("back");
            Assert.Contains("(buy full version)", Show());
            Assert.Contains("MarketplaceDetailTask", Run("tap buy full version"));
        }

        [Fact]
        public void FullVersionListsAndSearchesInTheChosenNameOrder()
        {
            FullVersion();
            AddContact("Amy", "Young", "tap namebtn", "type NicknameBox Cat", "tap save");
            Run("back");
            AddContact("Zoe", "Adams", "tap namebtn", "type NicknameBox Bee", "tap save");
            Run("back");
            AddContact("Max", "Mills", "tap namebtn", "type NicknameBox Ace", "tap save");
            Run("back");
            Assert.DoesNotContain("buy full version", Show());
            Run("tap 设置");
            string screen = Show();
            Assert.Contains("ListPicker listPicker:", screen);
            Assert.DoesNotContain("buyfullversion_btn", screen);
            string[] lists =
            {
                "[0] Adams, Zoe, Bee\n  [1] Mills, Max, Ace\n  [2] Young, Amy, Cat\n",
                "[0] Amy, Young, Cat\n  [1] Max, Mills, Ace\n  [2] Zoe, Adams, Bee\n",
                "[0] Ace, Mills, Max\n  [1] Bee, Adams, Zoe\n  [2] Cat, Young, Amy\n",
                "[0] Ace, Max, Mills\n  [1] Bee, Zoe, Adams\n  [2] Cat, Amy, Young\n"
            };
            // The orders are visited as 1, 2, 3 and then 0, so every pick changes the list.
            // lists[order] holds the expected rows; for example, order 2 lists by nickname, then
            // last name, then first name.
            foreach (int order in new[] { 1, 2, 3, 0 })
            {
                Run("pick listPicker " + order, "tap save");
                Assert.Contains(lists[order], Show().Replace("\r", ""));
                Run("tap 设置");
            }
            // Under order 3, searching for young finds Amy by last name and shows her row as
            // nickname, first name, last name.
            Run("pick listPicker 3", "tap save", "tap 搜索", "type SearchBox young");
            Assert.Contains("[0] Cat, Amy, Young", Show());
        }

        [Fact]
        public void ReturningFromBackupKeepsTheChosenNameOrder()
        {
            FullVersion();
            Run("tap 设置", "pick listPicker 2", "tap Backupbtn", "back", "tap save", "restart");
            // Order 2 is stored as NLF, and that value survives a visit to Backup before saving as
            // well as a restart.
            Assert.Equal("NLF", System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings["NameOrder"]);
        }

        [Fact]
        public void AboutPromptAndTheMarketplaceButtons()
        {
            Run("restart", "tap about");
            string screen = Show();
            Assert.Contains("prompt: 联系人加密 | 版本 1.2 | http://www.contosoapps.example feedback@contosoapps.example", screen);
            Assert.Contains("Button moreappsBTN", screen);
            string output = Run("tap moreappsBTN", "tap feedbackBTN", "tap webBTN");
            Assert.Contains("MarketplaceSearchTask SearchTerms=TheSelbeTor", output);
            Assert.Contains("EmailComposeTask To=feedback@appvendor.example", output);
            Assert.Contains("WebBrowserTask Uri=http://www.appvendor.example/", output);
            output = Run("back", "tap rate", "tap more apps", "tap feedback");
            Assert.Contains("MarketplaceReviewTask", output);
            Assert.Contains("MarketplaceSearchTask SearchTerms=ContosoApps", output);
            Assert.Contains("EmailComposeTask To=feedback@contosoapps.example", output);
        }
    }
}
