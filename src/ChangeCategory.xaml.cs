/*
 * Lets the user move one contact, chosen by the "contactid" query value, into another category. On
 * navigation the contact and its current category are looked up so their names can be shown. The
 * list picker offers all categories and records the chosen ID. Saving writes that ID to the
 * contact, persists and reloads the collections, then opens the contacts page filtered to the new
 * category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Safehouse.ContactModel;
using Safehouse.CategoryModel;
using System.IO.IsolatedStorage;

namespace Safehouse
{
    public partial class ChangeCategory : PhoneApplicationPage
    {

        /// <summary>
        /// Defaults to 1, so saving without touching the picker assigns category ID 1.
        /// </summary>
        int category = 1;
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        public ChangeCategory()
        {
            InitializeComponent();
            listPicker.ItemsSource = App.ViewModel2.AllContactCategories;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if ((bool)settings["UserLoggedIn"] == false)
            {
                loginpopup.IsOpen = true;
            }

            // The query value goes through Convert.ToInt16, so IDs outside -32768 to 32767 throw;
            // a missing contact gives null from FirstOrDefault.
            var ContactToShow = (from contact in App.ViewModel.AllSafehouseContacts
                                 where contact.ContactId == Convert.ToInt16(NavigationContext.QueryString["contactid"])
                                 select contact).FirstOrDefault();

            ContactNameBlock.Text = ContactToShow.LFNname;

            var PreviousCategory = (from category in App.ViewModel2.AllContactCategories
                                    where category.Id == ContactToShow.CategoryId
                                    select category).FirstOrDefault();

            CategoryBlock.Text = PreviousCategory.Name;

             
        }

        private void listPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListPicker picker = sender as ListPicker;

            ContactCategory SelectedCategory = picker.SelectedItem as ContactCategory;

            // Assumes every picker item is a ContactCategory; the chosen Id is only applied when
            // Save is pressed.
            category = SelectedCategory.Id;
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // The contact is looked up again from the query string instead of being kept from
            // OnNavigatedTo.
            var ContactToSave = (from contact in App.ViewModel.AllSafehouseContacts
                                 where contact.ContactId == Convert.ToInt16(NavigationContext.QueryString["contactid"])
                                 select contact).FirstOrDefault();

            ContactToSave.CategoryId = category;

            // The data is saved before the collections are reloaded, so the reloaded lists include
            // the new category. For category 3, the redirect is "/ContactsPage.xaml?categoryid=3".
            App.ViewModel.SaveChangesToDB();

            App.ViewModel.LoadCollectionsFromDatabase();

            String redirectString = String.Format("/ContactsPage.xaml?categoryid={0}",
                category);
            this.NavigationService.Navigate(new Uri(redirectString, UriKind.Relative));

        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// The popup stays open until the entered password matches.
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
