/*
 * Exercises the contact pages end to end: a contact with every kind of field and a photo, the
 * call, text, mail, map and web actions, the replace prompt of the field editors, deletion from
 * three places, search, and the trial-limited list. Each test starts with the password set, drives
 * the UI with PhoneTest's commands, and after a restart reads the stored SafehouseContact records
 * from App.ViewModel.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Safehouse.ContactModel;
using SkiaSharp;
using Xunit;

namespace Safehouse.Tests
{
    public class ContactTests : PhoneTest
    {
        public ContactTests()
        {
            SetPassword("abc");
        }

        private static SafehouseContact Stored(string first)
        {
            // Single throws if no contact, or more than one, has that first name, so each test
            // that uses it needs a unique first name.
            return App.ViewModel.AllSafehouseContacts.Single(c => c.FirstName == first);
        }

        [Fact]
        public void AddContactWithEveryKindOfField()
        {
            // The photo is made on the spot as a 640x480 red bitmap, encoded as JPEG at quality 90
            // into the temp data folder, so that scaling on import can be checked.
            string photo = Path.Combine(DataHome, "photo.jpg");
            using (SKBitmap bitmap = new SKBitmap(640, 480))
            using (FileStream file = File.Create(photo))
            {
                bitmap.Erase(SKColors.Red);
                SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 90).SaveTo(file);
            }
            // The two phone entries fill mobile and then home in turn, as the mobileBlock and
            // homeBlock assertions show.
            AddContact("John", "Doe",
                "tap newphonebtn", "type phonenumberBox 555-1234", "tap save",
                "tap newphonebtn", "type phonenumberBox 555-9999", "tap save",
                "tap newemailbutton", "type emailBox john@example.com", "tap 保存",
                "tap newotherbtn", "pick listPicker 0", "type streetBox 1 Main St", "type townBox Springfield",
                "type countyBox Greene", "type postcodeBox 12345", "type countryBox USA", "tap 保存",
                "tap newotherbtn", "pick listPicker 1", "type otherTextBox example.com", "tap save",
                "tap newotherbtn", "pick listPicker 1", "date datepicker 1980-05-17", "tap 保存",
                "tap newotherbtn", "pick listPicker 1", "type otherTextBox met at work", "tap save",
                "photo " + photo, "tap imagebtn");
            string screen = Show();
            Assert.StartsWith("== MyContact", screen);
            Assert.Contains("TextBlock ContactNameBlock: JOHN DOE", screen);
            Assert.Contains("TextBlock mobileBlock: 555-1234", screen);
            Assert.Contains("TextBlock homeBlock: 555-9999", screen);
            Assert.Contains("TextBlock personalemailBlock: john@example.com", screen);
            // The address block joins postcode, town and county with spaces; street and country
            // don't appear in it, so they are checked on the stored record after the restart.
            Assert.Contains("TextBlock homeaddressBlock2: 12345 Springfield Greene", screen);
            Assert.Contains("TextBlock websiteBlock: http://example.com", screen);
            Assert.Contains("TextBlock birthdayBlock: 5/17/1980", screen);
            Assert.Contains("TextBlock notesBlock: met at work", screen);
            // The 640x480 photo is shown at 200x150, keeping its aspect ratio with the longer side
            // at 200. The stored bytes checked below start with the JPEG marker FF D8 and fit
            // within 200x200.
            Assert.Contains("Image userimage: 200x150", screen);
            Run("restart");
            SafehouseContact john = Stored("John");
            Assert.Equal("Greene", john.HomeCounty);
            Assert.Equal("USA", john.HomeCountry);
            using (SKBitmap stored = SKBitmap.Decode(john.UserImage))
            {
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, john.UserImage.Take(2));
                Assert.True(stored.Width <= 200 && stored.Height <= 200);
            }
            // After the restart the login page is showing, so the password is typed directly to
            // reach the list with its photo thumbnail.
            Run("type UserPasswordBox abc", "tap OKbtn");
            Assert.Contains("[0] [photo 200x150] Doe, John", Show());
        }

        [Fact]
        public void ViewContactCallsTextsMailsMapsAndOpensTheWebsite()
        {
            AddContact("John", "Doe",
                "tap newphonebtn", "type phonenumberBox 555-1234", "tap save",
                "tap newphonebtn", "type phonenumberBox 555-9999", "tap save",
                "tap newemailbutton", "pick listPicker 1", "type emailBox jd@work.example", "tap 保存",
                "tap newotherbtn", "pick listPicker 0", "type streetBox 1 Main St", "type townBox Springfield", "tap 保存",
                "tap newotherbtn", "pick listPicker 1", "type otherTextBox https://jd.example", "tap save");
            // With two numbers stored, tapping text opens a picker whose index 1 selects the
            // second number, 555-9999; the later run with index 0 texts 555-1234.
            string output = Run("tap homebtn", "tap textbtn", "pick listPicker 1", "tap workemailbtn", "tap homeaddressbtn", "tap websitebtn");
            Assert.Contains("PhoneCallTask PhoneNumber=555-9999 DisplayName=John Doe", output);
            Assert.Contains("SmsComposeTask To=555-9999", output);
            Assert.Contains("EmailComposeTask To=jd@work.example", output);
            Assert.Contains("BingMapsTask SearchTerm=1 Main St Springfield", output);
            Assert.Contains("WebBrowserTask Uri=https://jd.example/", output);
            Assert.Contains("SmsComposeTask To=555-1234", Run("tap textbtn", "pick listPicker 0"));
            // Replacing the website with text that is not an address means the website button
            // launches no browser.
            Run("tap 编辑", "tap websitebtn", "type otherTextBox my site", "tap save", "tap 保存");
            Assert.DoesNotContain("WebBrowserTask", Run("tap websitebtn"));
            // The contact has no birthday, so even after CurrentCulture switches to zh-CN,
            // reopening it from the list shows no birthday block.
            CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
            Run("back", "item 0");
            Assert.DoesNotContain("birthdayBlock", Show());
        }

        [Fact]
        public void FieldEditorReplacesAFilledFieldOnlyAfterOK()
        {
            AddContact("John", "Doe", "tap newphonebtn", "type phonenumberBox 111", "tap save");
            Run("tap 编辑", "tap mobilebtn", "type phonenumberBox 222", "answer cancel", "tap save");
            Assert.Contains("TextBlock mobileBlock: 111", Show());
            Run("tap mobilebtn", "type phonenumberBox 333", "answer ok", "tap save", "tap 保存");
            Assert.Contains("替换号码", Output.ToString());
            // Deleting the name in its editor leaves a contact with no name and no company, which
            // the list shows as <Unknown>.
            Run("tap 编辑", "tap namebtn", "answer ok", "tap delete", "tap 保存", "back");
            Assert.Contains("[0] <Unknown>", Show());
            Run("restart");
            Assert.Equal("333", App.ViewModel.AllSafehouseContacts.Single().Mobile);
        }

        [Fact]
        public void DeleteFromTheContactPageTheListAndTheSearch()
        {
            AddContact("Ann", "Alpha");
            Run("back");
            AddContact("Bob", "Beta");
            Run("back");
            AddContact("Cid", "Gamma");
            Run("tap 删除联系人");
            Assert.DoesNotContain("Gamma", Show());
            Run("item 0 删除");
            string screen = Show();
            Assert.DoesNotContain("Alpha", screen);
            Assert.Contains("[0] Beta, Bob", screen);
            Run("tap 搜索", "type SearchBox be", "item 0 delete");
            Assert.DoesNotContain("Beta", Show());
            Run("restart");
            Assert.Empty(App.ViewModel.AllSafehouseContacts);
        }

        [Fact]
        public void SearchMatchesTheStartOfEitherNameOrderIgnoringCase()
        {
            AddContact("Anna", "Smith");
            Run("back");
            AddContact("Bob", "Smythe");
            Run("back");
            AddContact("Carl", "Anderson");
            // The search term sm matches the last names Smith and Smythe; neither of Anderson's
            // names starts with sm.
            Run("back", "tap 搜索", "type SearchBox sm");
            string screen = Show();
            Assert.Contains("Smith, Anna", screen);
            Assert.Contains("Smythe, Bob", screen);
            Assert.DoesNotContain("Anderson", screen);
            // Upper-case AN matches Anna by first name and Anderson by last name, so case is
            // ignored and either name can match.
            Run("type SearchBox AN");
            screen = Show();
            Assert.Contains("Smith, Anna", screen);
            Assert.Contains("Anderson, Carl", screen);
            Assert.DoesNotContain("Smythe", screen);
            Run("item 0");
            Assert.StartsWith("== MyContact", Show());
        }

        [Fact]
        public void TrialListsTheFirstFiveInLastNameOrderAndOffersTheFullVersion()
        {
            // Six contacts are added out of order; the trial list sorts them by last name and
            // shows only the first five, so Fox is left out.
            foreach (string last in new[] { "Fox", "Ash", "Eel", "Cat", "Bee", "Dog" })
            {
                AddContact("Al", last);
                Run("back");
            }
            string screen = Show();
            Assert.Contains("[0] Ash, Al\n  [1] Bee, Al\n  [2] Cat, Al\n  [3] Dog, Al\n  [4] Eel, Al\n  menu: 编辑 / 删除 / 更改分类\n", screen.Replace("\r", ""));
            Assert.Contains("(buy full version)", screen);
            Assert.Contains("MarketplaceDetailTask", Run("tap buy full version"));
        }

        [Fact]
        public void FieldsDeletedInTheirEditorsAreClearedAndANamelessContactIsUnknown()
        {
            // Builds a contact that has only a company, then deletes its mobile number and
            // birthday in their editors after answering ok to the replace prompt.
            Run("tap 添加", "tap newnamebtn", "type CompanyBox Acme", "tap save",
                "tap newphonebtn", "type phonenumberBox 123", "tap save", "tap mobilebtn", "answer ok", "tap delete",
                "tap newotherbtn", "pick listPicker 2", "date datepicker 2000-01-02", "tap 保存",
                "tap birthdaybtn", "answer ok", "tap 删除", "tap 保存");
            string screen = Show();
            Assert.Contains("TextBlock companyBlock: Acme", screen);
            Assert.DoesNotContain("mobileBlock", screen);
            Assert.DoesNotContain("birthdayBlock", screen);
            Run("back");
            // A contact with no first or last name is listed as <Unknown>, even though a company
            // is set.
            Assert.Contains("[0] <Unknown>", Show());
        }
    }
}
