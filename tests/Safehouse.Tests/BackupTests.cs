/*
 * Drives the app through PhoneTest's text commands to check backup and restore against the
 * SkyDrive folder. A restore brings back exactly the contacts that existed when the backup was
 * taken. A restore that fails because a backup file is missing must not stop a later
 * backup-and-restore cycle from working.
 */
using System.IO;
using Xunit;

namespace Safehouse.Tests
{
    public class BackupTests : PhoneTest
    {
        [Fact]
        public void RestoredBackupIsListedAfterARestart()
        {
            SetPassword("abc");
            AddContact("Ann", "Alpha");
            Run("back");
            AddContact("Bob", "Beta");
            Run("back");
            // Before any backup exists, signing in on the backup page reports that there is
            // nothing to restore.
            Run("tap 设置", "tap Backupbtn", "tap btnSignIn");
            Assert.Contains("TextBlock dateTextBlock: 这里没有可还原的备份.", Show());
            Run("answer ok", "tap buttonBackup");
            Assert.Contains("Button buttonRestore: 还原\n", Show().Replace("\r", ""));
            // Deleting Ann and adding Cid makes the live data differ from the backup, so the final
            // list proves that the restore replaced it.
            Run("back", "back", "item 0 删除");
            AddContact("Cid", "Gamma");
            Run("back");
            Run("tap 设置", "tap Backupbtn", "tap btnSignIn", "answer ok", "tap buttonRestore", "answer ok", "tap buttonRestore");
            Assert.Contains("还原成功!", Show());
            Login("abc");
            string screen = Show();
            Assert.Contains("[0] Alpha, Ann\n  [1] Beta, Bob\n  menu:", screen.Replace("\r", ""));
            Assert.DoesNotContain("Gamma", screen);
        }

        [Fact]
        public void ARestoreAfterAFailedOneRestoresContactsAndCategories()
        {
            SetPassword("abc");
            AddContact("Ann", "Alpha");
            Run("back", "tap 设置", "tap Backupbtn", "tap btnSignIn", "answer ok", "tap buttonBackup");
            // Removing only the category backup file from the SkyDrive folder makes the next
            // restore fail.
            File.Delete(Path.Combine(DataHome, "SkyDrive", "Safehouse Backup", "CategoryBackup.sdf"));
            Assert.Contains("Restore failed.", Run("answer ok", "tap buttonRestore"));
            // A fresh backup writes the missing file again, and the restore that follows must
            // bring back both the default category and Ann.
            Run("answer ok", "tap buttonBackup", "answer ok", "tap buttonRestore");
            Login("abc");
            string screen = Show().Replace("\r", "");
            Assert.Contains("[0]* 联系人\n", screen);
            Assert.Contains("[0] Alpha, Ann", screen);
        }
    }
}
