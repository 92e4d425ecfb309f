using System;
using System.IO;
using System.Runtime.CompilerServices;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Safehouse.Tests
{
    /// <summary>
    /// Each test begins on a fresh phone; the isolated store and SkyDrive live in a temporary folder.
    /// </summary>
    public abstract class PhoneTest
    {
        protected static readonly string DataHome = Path.Combine(Path.GetTempPath(), "safehouse-tests-" + Environment.ProcessId);
        protected readonly StringWriter Output = new StringWriter();
        protected readonly Phone Phone;

        [ModuleInitializer]
        internal static void PointStorageAtTemp()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            Environment.SetEnvironmentVariable("SKYDRIVE_DIR", Path.Combine(DataHome, "SkyDrive"));
        }

        protected PhoneTest()
        {
            Phone = Phone.Start(Output, true);
        }

        protected string Run(params string[] commands)
        {
            int start = Output.GetStringBuilder().Length;
            foreach (string command in commands)
            {
                Phone.Run(command);
            }
            return Output.ToString().Substring(start);
        }

        protected string Show()
        {
            return Phone.Show();
        }

        /// <summary>
        /// First start: set the password on the Settings page and save, which opens the contacts.
        /// </summary>
        protected void SetPassword(string password)
        {
            Run("type UserPasswordBox1 " + password, "type UserPasswordBox2 " + password, "tap changepassbtn", "tap save");
        }

        /// <summary>
        /// From the contacts page: a new contact with that name and the given field edits, saved; ends on MyContact.
        /// </summary>
        protected void AddContact(string first, string last, params string[] edits)
        {
            Run("tap 添加", "tap newnamebtn", "type FirstnameBox " + first, "type LastnameBox " + last, "tap save");
            Run(edits);
            Run("tap 保存");
        }

        protected void Login(string password)
        {
            Run("restart", "type UserPasswordBox " + password, "tap OKbtn");
        }
    }
}
