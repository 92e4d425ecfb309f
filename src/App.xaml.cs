/*
 * Startup and password handling. The constructor builds the root frame and swaps in any restored
 * database files a backup left behind. It then creates the contact and category databases when
 * they are absent and loads both view models, which pages reach through the static ViewModel and
 * ViewModel2. The password is stored in settings as "PBKDF2$salt$key" and checked by
 * PasswordMatches, which rewrites an old plain-text value after its first match. Launching and
 * deactivation set UserLoggedIn to false, which pages such as AddCategory check, while launching
 * and activation refresh IsTrial.
 */
using System;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Safehouse.CategoryModel;
using Safehouse.ContactModel;

namespace Safehouse
{
    public partial class App : Application
    {
        /// <summary>
        /// These file names must match the databaseFile arguments given to ReplaceWithRestore, or a
        /// restored file would land beside the database in use rather than replace it.
        /// </summary>
        private const string ContactConnectionString = "Data Source=isostore:/Contact.sdf";
        private const string CategoryConnectionString = "Data Source=isostore:/Category.sdf";
        private const string PasswordHashPrefix = "PBKDF2$";
        /// <summary>
        /// The count is not written into the stored hash string, so changing it makes every
        /// existing stored hash fail to match.
        /// </summary>
        private const int PasswordHashIterations = 10000;

        public static SafehouseViewModel ViewModel { get; private set; }
        public static ContactCategoryViewModel ViewModel2 { get; private set; }

        public bool IsTrial { get; private set; }

        public bool newContactFlag;
        public SafehouseContact editContact;

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();

            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;

            // Backup leaves a restored database beside the current one; it takes over on the next start.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Runs before any data context is created, so the restored file is already in
                // place when the databases are checked and loaded below.
                ReplaceWithRestore(store, "ContactRestore.sdf", "Contact.sdf");
                ReplaceWithRestore(store, "CategoryRestore.sdf", "Category.sdf");
            }

            using (SafehouseContactDataContext db = new SafehouseContactDataContext(ContactConnectionString))
            {
                // The database is created only when missing, so an existing or just-restored
                // database is kept as it is.
                if (db.DatabaseExists() == false)
                {
                    db.CreateDatabase();
                }
            }
            using (ContactCategoryDataContext db = new ContactCategoryDataContext(CategoryConnectionString))
            {
                if (db.DatabaseExists() == false)
                {
                    db.CreateDatabase();
                }
            }

            ViewModel = new SafehouseViewModel(ContactConnectionString);
            // Without these loads AllSafehouseContacts and AllContactCategories stay null, and
            // code that enumerates or adds to them, such as AddCategory's button, would throw.
            ViewModel.LoadCollectionsFromDatabase();
            ViewModel2 = new ContactCategoryViewModel(CategoryConnectionString);
            ViewModel2.LoadCollectionsFromDatabase();
        }

        /// <summary>
        /// Does nothing when no restore file exists. Otherwise the old database is deleted first,
        /// because IsolatedStorageFile.MoveFile does not overwrite an existing destination file.
        /// </summary>
        private static void ReplaceWithRestore(IsolatedStorageFile store, string restoreFile, string databaseFile)
        {
            if (store.FileExists(restoreFile))
            {
                if (store.FileExists(databaseFile))
                {
                    store.DeleteFile(databaseFile);
                }
                store.MoveFile(restoreFile, databaseFile);
            }
        }

        private void CheckLicense()
        {
            IsTrial = new LicenseInformation().IsTrial();
        }

        // The password is kept as a salted PBKDF2 hash, never as the text typed.
        public static string HashPassword(string password)
        {
            // A fresh 16-byte random salt goes into each hash, so hashing the same password twice
            // gives different strings. 16 bytes encode to 24 base64 characters and the 20-byte key
            // to 28, and base64 never contains '$', so the result always splits into three parts.
            byte[] salt = new byte[16];
            new RNGCryptoServiceProvider().GetBytes(salt);
            return PasswordHashPrefix + Convert.ToBase64String(salt) + "$" + DerivePasswordKey(password, salt);
        }

        // A password that an earlier version stored as text is still accepted, and then stored hashed.
        public static bool PasswordMatches(string password)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // UserPassword must already be in settings; a missing key makes the indexer throw.
            string stored = (string)settings["UserPassword"];
            // Any stored value that lacks the prefix is treated as a plain-text password and
            // compared directly.
            if (!stored.StartsWith(PasswordHashPrefix, StringComparison.Ordinal))
            {
                if (password != stored)
                {
                    return false;
                }
                // After a plain-text match the value is replaced by its hash, so the next call
                // takes the hashed branch below.
                settings["UserPassword"] = HashPassword(password);
                return true;
            }
            // parts[0] is "PBKDF2", parts[1] the base64 salt and parts[2] the base64 key. The key
            // is derived again with the same salt and iteration count, then compared as a string.
            string[] parts = stored.Split('$');
            return DerivePasswordKey(password, Convert.FromBase64String(parts[1])) == parts[2];
        }

        private static string DerivePasswordKey(string password, byte[] salt)
        {
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, PasswordHashIterations))
            {
                // Rfc2898DeriveBytes uses HMAC-SHA1 by default, whose output is 20 bytes, so this
                // takes exactly one block of key.
                return Convert.ToBase64String(pbkdf2.GetBytes(20));
            }
        }

        private static void LogOut()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // Only an existing key is changed, so logging out never creates UserLoggedIn.
            if (settings.Contains("UserLoggedIn"))
            {
                settings["UserLoggedIn"] = false;
            }
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            CheckLicense();
            // Each fresh launch starts logged out; Activated below only rechecks the license,
            // because Deactivated has already logged the user out.
            LogOut();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            CheckLicense();
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            LogOut();
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }
    }
}
