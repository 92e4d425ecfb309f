/*
 * Edits the birthday (type 0) or the anniversary (type 1) of the shared App editContact through a
 * date picker. OnNavigatedTo reads the "type" query value once, sets the title and seeds the
 * picker. The picker's change handler copies each new value into date, which Save writes to the
 * chosen field. Delete stores 1 January 1801, the value this page treats as meaning no date. A
 * password popup opens when UserLoggedIn is false.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;

namespace Safehouse
{
    public partial class EditDate : PhoneApplicationPage
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        App a = Application.Current as App;

        /// <summary>
        /// 0 for birthday, 1 for anniversary; other values make Save and Delete change nothing.
        /// </summary>
        int datetype;
        DateTime date;

        /// <summary>
        /// Stays true only until the first OnNavigatedTo finishes. The page can be navigated to
        /// again without being rebuilt, and the flag stops a later arrival from resetting datetype
        /// and the picker value.
        /// </summary>
        bool navigationflag = true;

        public EditDate()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (!(bool)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }
            if (navigationflag)
            {
                // Sentinel meaning no date: a stored date equal to it shows today instead, so the
                // picker never opens on 1801.
                DateTime blankdate = new DateTime(1801, 1, 1);
                datetype = Convert.ToInt16(NavigationContext.QueryString["type"]);
                switch (System.Convert.ToInt16(NavigationContext.QueryString["type"]))
                {
                    case 0:
                        ApplicationTitle.Text = "编辑生日";
                        if (a.editContact.Birthday.CompareTo(blankdate) == 0)
                        {
                            datepicker.Value = DateTime.Today;
                        }
                        else { datepicker.Value = a.editContact.Birthday; }
                        break;
                    case 1:
                        ApplicationTitle.Text = "编辑纪念日";
                        if (a.editContact.Anniversary.CompareTo(blankdate) == 0)
                        {
                            datepicker.Value = DateTime.Today;
                        }
                        else { datepicker.Value = a.editContact.Anniversary; }
                        break;
                    default:
                        break;
                }
                navigationflag = false;
            }
        }

        private void Save_Click(object sender, EventArgs e)
        {
            switch (datetype)
            {
                case 0:
                    // date holds whatever datepicker_ValueChanged last recorded.
                    a.editContact.Birthday = date;
                    break;
                case 1:
                    a.editContact.Anniversary = date;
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
            switch (datetype)
            {
                case 0:
                    if (MessageBox.Show("Are you sure?", "Delete Birthday", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        // Writes the no-date sentinel that OnNavigatedTo checks for; declining the
                        // prompt still returns to the previous page.
                        a.editContact.Birthday = new DateTime(1801, 1, 1);
                    }
                    break;
                case 1:
                    if (MessageBox.Show("Are you sure?", "Delete Anniversary", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        a.editContact.Anniversary = new DateTime(1801, 1, 1);
                    }
                    break;
                default:
                    break;
            }
            NavigationService.GoBack();
        }

        private void datepicker_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            date = (DateTime)e.NewDateTime;
        }

        /// <summary>
        /// Sets UserLoggedIn and closes the popup only when the typed password is accepted;
        /// otherwise the popup stays open.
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
