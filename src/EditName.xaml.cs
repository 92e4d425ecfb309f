/*
 * Lets the user edit the name fields of the contact held in the App instance's editContact, and
 * derives that contact's display names and index keys from them. OnNavigatedTo copies the seven
 * name fields into text boxes. Save_Click copies them back and rebuilds four ordered display
 * strings and three one-letter keys. Deletebtn_Click blanks everything after confirmation, and
 * Cancel_Click leaves the contact untouched. All three buttons end with GoBack, so edits land
 * directly on the shared object, and a login popup opens when the UserLoggedIn setting is false
 * and closes only on a matching password.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;

namespace Safehouse
{
    public partial class EditName : PhoneApplicationPage
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Shared App instance; every handler reads and writes a.editContact, so it must be
        /// non-null before this page is shown.
        /// </summary>
        App a = (App)App.Current;
        public EditName()
        {
            InitializeComponent();
        }

        //When page is visited
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // The cast requires the UserLoggedIn key to exist in settings; the name fields below
            // are still filled while the popup covers the page.
            if (!(Boolean)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }

            FirstnameBox.Text = a.editContact.FirstName;
            LastnameBox.Text = a.editContact.LastName;
            CompanyBox.Text = a.editContact.Company;
            MiddlenameBox.Text = a.editContact.MiddleName;
            NicknameBox.Text = a.editContact.Nickname;
            TitleBox.Text = a.editContact.Title;
            SuffixBox.Text = a.editContact.Suffix;
        }

        //Save button has been clicked
        private void Save_Click(object sender, EventArgs e)
        {
            a.editContact.FirstName = FirstnameBox.Text;
            a.editContact.LastName = LastnameBox.Text;
            a.editContact.Company = CompanyBox.Text;
            a.editContact.MiddleName = MiddlenameBox.Text;
            a.editContact.Nickname = NicknameBox.Text;
            a.editContact.Title = TitleBox.Text;
            a.editContact.Suffix = SuffixBox.Text;
            char[] removechar = { ' ', ',' };

            //Sorting order FLN
            a.editContact.FLNname = (a.editContact.FirstName + ", " + a.editContact.LastName + ", " + a.editContact.Nickname).Replace(", , ", ", ").Trim(removechar);
            a.editContact.LFNname = (a.editContact.LastName + ", " + a.editContact.FirstName + ", " + a.editContact.Nickname).Replace(", , ", ", ").Trim(removechar);
            a.editContact.NLFname = (a.editContact.Nickname + ", " + a.editContact.LastName + ", " + a.editContact.FirstName).Replace(", , ", ", ").Trim(removechar);
            a.editContact.NFLname = (a.editContact.Nickname + ", " + a.editContact.FirstName + ", " + a.editContact.LastName).Replace(", , ", ", ").Trim(removechar);

            // All four strings come from the same three fields, so a non-empty FLNname means the
            // others are non-empty too, and each key is the lowercased first letter of its
            // ordering. A contact with no first, last or nickname gets "#" keys and "<Unknown>" in
            // every display name.
            if (a.editContact.FLNname.Length > 0)
            {
                a.editContact.FirstnameKey = a.editContact.FLNname.Substring(0, 1).ToLower();
                a.editContact.LastnameKey = a.editContact.LFNname.Substring(0, 1).ToLower();
                a.editContact.NicknameKey = a.editContact.NLFname.Substring(0, 1).ToLower();
            }
            else
            {
                a.editContact.FirstnameKey = "#";
                a.editContact.LastnameKey = "#";
                a.editContact.NicknameKey = "#";
                a.editContact.FLNname = "<Unknown>";
                a.editContact.LFNname = "<Unknown>";
                a.editContact.NFLname = "<Unknown>";
                a.editContact.NLFname = "<Unknown>";
            }

            NavigationService.GoBack();
        }

        //Cancel button has been clicked
        private void Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        //Erase name has been clicked
        private void Deletebtn_Click(object sender, EventArgs e)
        {
            // Blanks every name field and resets the keys and display names to the same
            // placeholders Save_Click uses for an empty name; GoBack runs whether or not the user
            // confirms.
            if (MessageBox.Show("Are you sure?", "Delete Name", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                a.editContact.FirstName = "";
                a.editContact.LastName = "";
                a.editContact.Company = "";
                a.editContact.MiddleName = "";
                a.editContact.Nickname = "";
                a.editContact.Title = "";
                a.editContact.Suffix = "";
                a.editContact.FirstnameKey = "#";
                a.editContact.LastnameKey = "#";
                a.editContact.NicknameKey = "#";
                a.editContact.FLNname = "<Unknown>";
                a.editContact.LFNname = "<Unknown>";
                a.editContact.NFLname = "<Unknown>";
                a.editContact.NLFname = "<Unknown>";
            }
            NavigationService.GoBack();
        }

        //Password control
        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            // A wrong password leaves the popup open and changes nothing; a correct one stores
            // true, so the other edit pages that check the same setting skip their popup.
            if (App.PasswordMatches(passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                loginpopup.IsOpen = false;
            }
        }

    }
}
