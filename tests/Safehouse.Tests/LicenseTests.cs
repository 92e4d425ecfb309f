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
            LicenseInformation.Paid = true;
            Login("abc");
        }

        [Fact]
        public void TrialDisablesTheNameOrderAndOffersToBuy()
        {
            Run("tap 设置");
            string screen = Show();
            Assert.Contains("ListPicker listPicker (disabled):", screen);
            Assert.Contains("Button buyfullversion_btn: buy full version", screen);
            Assert.Contains("TextBlock infoblock: The name order can be changed in the full version.", screen);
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
            AddContact("Zoe", "Adams", "tap namebtn", "type NicknameBox Bee", "tap save");
            Run("back");
            AddContact("Amy", "Young", "tap namebtn", "type NicknameBox Cat", "tap save");
            Run("back");
            Run("tap 设置");
            Assert.DoesNotContain("buyfullversion_btn", Show());
            Run("pick listPicker 1", "tap save");
            string screen = Show();
            Assert.Contains("[0] Amy, Young, Cat\n  [1] Zoe, Adams, Bee", screen.Replace("\r", ""));
            Assert.DoesNotContain("buy full version", screen);
            Run("tap 设置", "pick listPicker 3", "tap save");
            Assert.Contains("[0] Bee, Zoe, Adams\n  [1] Cat, Amy, Young", Show().Replace("\r", ""));
            Run("tap 搜索", "type SearchBox young");
            Assert.Contains("[0] Cat, Amy, Young", Show());
        }

        [Fact]
        public void ReturningFromBackupKeepsTheChosenNameOrder()
        {
            FullVersion();
            Run("tap 设置", "pick listPicker 2", "tap Backupbtn", "back", "tap save", "restart");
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
