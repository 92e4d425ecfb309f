/*
 * Edits one of three email addresses (personal, work, other) on the shared App editContact. The
 * constructor builds the picker labels once, showing each current address or a default label. On
 * first arrival, OnNavigatedTo reads the "type" query value and either loads that slot into the
 * text box or, for a value of 3 or more, preselects the first empty slot. emailtype tracks the
 * picker and decides which field Save and Delete write. A password popup opens whenever the stored
 * UserLoggedIn flag is false.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Collections.Generic;

namespace Safehouse
{
    public partial class EditEmail : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        App a = Application.Current as App;

        /// <summary>
        /// Slot index: 0 personal, 1 work, 2 other, in the same order as the picker list.
        /// </summary>
        int emailtype;
        /// <summary>
        /// Default labels for slots with no address.
        /// </summary>
        string other = "其它";
        string personal = "个人";
        string work = "工作";

        /// <summary>
        /// Lets only the first OnNavigatedTo read the query and set the selection, so a later
        /// return to the same page instance keeps the user's choice.
        /// </summary>
        bool navigationflag = true;

        public class EmailType
        {
            public string mailtype { get; set; }
        }


        public EditEmail()
        {
            InitializeComponent();

            if (a.editContact.Personalemail.Length > 0)
            {
                personal = "personal: " + a.editContact.Personalemail;
            }
            if (a.editContact.Workemail.Length > 0)
            {
                work = "work: " + a.editContact.Workemail;
            }
            if (a.editContact.Otheremail.Length > 0)
            {
                other = "other: " + a.editContact.Otheremail;
            }
            List<EmailType> emailtypes = new List<EmailType>
            {
                new EmailType{mailtype = personal},
                new EmailType{mailtype = work},
                new EmailType{mailtype = other}
            };
            listPicker.ItemsSource = emailtypes;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (!(bool)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }
            if (navigationflag)
            {
                // Needs a numeric "type" query value; 0 to 2 select an existing slot to edit.
                emailtype = Convert.ToInt16(NavigationContext.QueryString["type"]);
                if (emailtype < 3)
                {
                    listPicker.SelectedIndex = emailtype;
                    switch (emailtype)
                    {
                        case 0:
                            emailBox.Text = a.editContact.Personalemail;
                            break;
                        case 1:
                            emailBox.Text = a.editContact.Workemail;
                            break;
                        case 2:
                            emailBox.Text = a.editContact.Otheremail;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // For a new address, the first slot holding an empty string is chosen; when
                    // all three are filled, the picker's index is left as it is.
                    if (a.editContact.Personalemail.Length == 0)
                    { listPicker.SelectedIndex = 0; }
                    else if (a.editContact.Workemail.Length == 0) { listPicker.SelectedIndex = 1; }
                    else if (a.editContact.Otheremail.Length == 0) { listPicker.SelectedIndex = 2; }
                    // Read back explicitly so emailtype matches whatever index the picker now
                    // shows, even when no slot was empty.
                    emailtype = listPicker.SelectedIndex;
                }
                navigationflag = false;
            }
        }

        private void Save_Click(object sender, EventArgs e)
        {
            switch (emailtype)
            {
                case 0:
                    // A non-empty slot is replaced only after the user confirms the prompt;
                    // declining leaves it unchanged, and the page goes back either way.
                    if (a.editContact.Personalemail.Length > 0) 
                    {
                        if (MessageBox.Show("您已经有一个邮箱地址保存为邮箱地址类型了. 是否用一个新的邮箱地址来代替它?", "替换邮箱", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            a.editContact.Personalemail = emailBox.Text;
                        }
                    }
                    else
                    {
                        a.editContact.Personalemail = emailBox.Text;
                    }
                    break;
                case 1:
                    if (a.editContact.Workemail.Length > 0)
                    {
                        if (MessageBox.Show("您已经有一个邮箱地址保存为邮箱地址类型了. 是否用一个新的邮箱地址来代替它?", "替换邮箱", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            a.editContact.Workemail = emailBox.Text;
                        }
                    }
                    else
                    {
                        a.editContact.Workemail = emailBox.Text;
                    }
                    break;
                case 2:
                    if (a.editContact.Otheremail.Length > 0)
                    {
                        if (MessageBox.Show("您已经有一个邮箱地址保存为邮箱地址类型了. 是否用一个新的邮箱地址来代替它?", "替换邮箱", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            a.editContact.Otheremail = emailBox.Text;
                        }
                    }
                    else
                    {
                        a.editContact.Otheremail = emailBox.Text;
                    }
                    break;
                default:
                    break;
            }
            NavigationService.GoBack();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void Deletebtn_Click(object sender, EventArgs e)
        {
            // Clearing stores an empty string, which the Length checks on this page treat as no
            // address.
            if (MessageBox.Show("Are you sure?", "Delete email address", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                switch (emailtype)
                {
                    case 0:
                        a.editContact.Personalemail = "";
                        break;
                    case 1:
                        a.editContact.Workemail = "";
                        break;
                    case 2:
                        a.editContact.Otheremail = "";
                        break;
                    default:
                        break;
                }
            }
            NavigationService.GoBack();
        }

        private void listPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the picker moves Save and Delete to another slot, even after a slot was
            // loaded into the text box.
            emailtype = listPicker.SelectedIndex;
        }

        /// <summary>
        /// Sets UserLoggedIn and closes the popup only when App.PasswordMatches accepts the
        /// password; a wrong password leaves the popup open.
        /// </summary>
        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            if (App.PasswordMatches(passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                loginpopup.IsOpen = false;
            }
        }

    }
}
