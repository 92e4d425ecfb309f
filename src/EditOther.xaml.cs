/*
 * Edits one free-text field of the shared contact in a single text box, with the field chosen by
 * the numeric "type" query-string value: 0 website, 1 notes, 2 significant other, 3 children, 4
 * office location, 5 job title. OnNavigatedTo, Save_Click and Deletebtn_Click each parse that
 * value again and switch on the same numbering, so the three switches must stay in step. Saving
 * and deleting write straight to a.editContact and then go back, while Cancel_Click goes back
 * without writing. The same UserLoggedIn popup as the other edit pages guards the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using FlurryWP7SDK;
using System.IO.IsolatedStorage;

namespace Safehouse
{
    public partial class EditOther : PhoneApplicationPage
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        App a = (App)App.Current;
        public EditOther()
        {
            InitializeComponent();
        }

        //When page is visited
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (!(Boolean)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }

            // QueryString throws if "type" is absent, and Convert.ToInt16 throws on a non-numeric
            // value. Any number outside 0–5 returns early, leaving the title and text box as the
            // page markup defines them.
            switch (Convert.ToInt16(NavigationContext.QueryString["type"]))
            {
                case 0:
                    // Each case sets the page title and loads the matching contact property into
                    // the box.
                    ApplicationTitle.Text = "编辑网址";
                    otherTextBox.Text = a.editContact.Website;
                    break;
                case 1:
                    ApplicationTitle.Text = "编辑备注";
                    otherTextBox.Text = a.editContact.Notes;
                    break;
                case 2:
                    ApplicationTitle.Text = "编辑其他要事";
                    otherTextBox.Text = a.editContact.SignificanOther;
                    break;
                case 3:
                    ApplicationTitle.Text = "编辑孩子";
                    otherTextBox.Text = a.editContact.Children;
                    break;
                case 4:
                    ApplicationTitle.Text = "编辑办公地点";
                    otherTextBox.Text = a.editContact.OfficeLocation;
                    break;
                case 5:
                    ApplicationTitle.Text = "编辑职位";
                    otherTextBox.Text = a.editContact.Jobtitle;
                    break;
                default:
                    return;
            }
        }

        //Save button has been clicked
        private void Save_Click(object sender, EventArgs e)
        {
            // Saves the box text into the field picked by "type"; an unknown type writes nothing
            // but still navigates back.
            switch (Convert.ToInt16(NavigationContext.QueryString["type"]))
            {
                case 0:
                    if (otherTextBox.Text.Length == 0 || otherTextBox.Text.IndexOf("http://") == 0 || otherTextBox.Text.IndexOf("https://") == 0) { a.editContact.Website = otherTextBox.Text; }
                    else { a.editContact.Website = "http://" + otherTextBox.Text; }
                    break;
                case 1:
                    a.editContact.Notes = otherTextBox.Text;
                    break;
                case 2:
                    a.editContact.SignificanOther = otherTextBox.Text;
                    break;
                case 3:
                    a.editContact.Children = otherTextBox.Text;
                    break;
                case 4:
                    a.editContact.OfficeLocation = otherTextBox.Text;
                    break;
                case 5:
                    a.editContact.Jobtitle = otherTextBox.Text;
                    break;
            }
            NavigationService.GoBack();
        }

        //Cancel button has been clicked
        private void Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        //Erase option has been selected
        private void Deletebtn_Click(object sender, EventArgs e)
        {
            // Each case asks for confirmation before blanking only its own field. With Cancel or
            // an unknown type nothing changes, and GoBack follows in every case.
            switch (Convert.ToInt16(NavigationContext.QueryString["type"]))
            {
                case 0:
                    if (MessageBox.Show("Are you sure?", "Delete website ", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Website = ""; }
                    break;
                case 1:
                    if (MessageBox.Show("Are you sure?", "Delete notes ", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Notes = ""; }
                    break;
                case 2:
                    if (MessageBox.Show("Are you sure?", "Delete significant other ", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.SignificanOther = ""; }
                    break;
                case 3:
                    if (MessageBox.Show("Are you sure?", "Delete children ", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Children = ""; }
                    break;
                case 4:
                    if (MessageBox.Show("Are you sure?", "Delete office location ", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.OfficeLocation = ""; }
                    break;
                case 5:
                    if (MessageBox.Show("Are you sure?", "Delete job title ", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Jobtitle = ""; }
                    break;
            }
            NavigationService.GoBack();
        }

        //Password control
        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            // Same check as the other edit pages: success stores true in UserLoggedIn and closes
            // the popup, and failure leaves it open.
            if (App.PasswordMatches(passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                loginpopup.IsOpen = false;
            }
        }

    }
}
