/*
 * Tests the password gate: the first-start path through Settings, changing the password, an old
 * plain-text password being accepted and rewritten, a mismatched repeat, a wrong password, and the
 * login popup on a resumed page. Stored passwords are read from IsolatedStorageSettings under
 * UserPassword, and each NotEqual check only shows that the plain text is not what was saved.
 */
using System.IO.IsolatedStorage;
using Xunit;

namespace Safehouse.Tests
{
    public class LoginTests : PhoneTest
    {
        [Fact]
        public void FirstStartSendsToSettingsAndMakesTheDefaultCategory()
        {
            Assert.Contains("这是您第一次使用该应用程序", Output.ToString());
            Assert.StartsWith("== Settings", Show());
            SetPassword("abc");
            string screen = Show();
            Assert.StartsWith("== ContactsPage", screen);
            Assert.Contains("[0]* 联系人", screen);
        }

        [Fact]
        public void ChangedPasswordOpensTheContactsAfterRestart()
        {
            SetPassword("abc");
            Run("tap 设置", "type UserPasswordBox1 new", "type UserPasswordBox2 new", "tap changepassbtn");
            Assert.NotEqual("new", IsolatedStorageSettings.ApplicationSettings["UserPassword"]);
            Login("new");
            Assert.StartsWith("== ContactsPage", Show());
        }

        [Fact]
        public void PasswordStoredAsTextStillOpensAndIsThenStoredHashed()
        {
            SetPassword("abc");
            // Overwriting the setting with a raw string stands for a password saved as plain text;
            // logging in with it must succeed and then replace the stored value.
            IsolatedStorageSettings.ApplicationSettings["UserPassword"] = "old";
            Login("old");
            Assert.StartsWith("== ContactsPage", Show());
            Assert.NotEqual("old", IsolatedStorageSettings.ApplicationSettings["UserPassword"]);
        }

        [Fact]
        public void MismatchedRepeatShowsTheWarningAndKeepsTheOldPassword()
        {
            SetPassword("abc");
            Run("tap 设置", "type UserPasswordBox1 one", "type UserPasswordBox2 two");
            Assert.Contains("TextBlock PasswordWarning: The passwords do not match.", Show());
            // Because the repeat doesn't match, changepassbtn leaves abc in place, so one is
            // refused and abc still opens the contacts.
            Run("tap changepassbtn");
            Login("one");
            Assert.StartsWith("== MainPage", Show());
            Login("abc");
            Assert.StartsWith("== ContactsPage", Show());
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            SetPassword("abc");
            Login("abd");
            Assert.Contains("密码错误", Output.ToString());
            Assert.StartsWith("== MainPage", Show());
        }

        [Fact]
        public void ResumedPageShowsItsLoginPopupUntilThePasswordIsGiven()
        {
            SetPassword("abc");
            // Deactivating and then reactivating the app brings up the login popup on the current
            // page, and a wrong password keeps it open.
            Run("deactivate", "activate");
            Assert.Contains("popup loginpopup:", Show());
            Run("type passwordbox wrong", "tap okbtn");
            Assert.Contains("popup loginpopup:", Show());
            Run("type passwordbox abc", "tap okbtn");
            Assert.DoesNotContain("popup loginpopup:", Show());
        }
    }
}
