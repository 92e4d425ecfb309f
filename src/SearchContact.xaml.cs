/*
 * Searches contacts by name prefix as the user types, and lets the user open, edit or delete a
 * result. OnNavigatedTo opens the login popup when needed, picks the item template that matches
 * the NameOrder setting and focuses the search box. SearchBox_TextChanged and the delete handler
 * build the same prefix query over App.ViewModel.AllSafehouseContacts. Row buttons and context
 * menus read the clicked contact from their DataContext and navigate using its ContactId.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Safehouse.ContactModel;
using System.IO.IsolatedStorage;

namespace Safehouse
{
    public partial class SearchContact : PhoneApplicationPage
    {
        IsolatedStorageSettings settings;

        public SearchContact()
        {
            InitializeComponent();
            settings = IsolatedStorageSettings.ApplicationSettings;
            // The page binds to the category view model, while the search results come from
            // App.ViewModel and are assigned directly as ItemsSource.
            DataContext = App.ViewModel2; 
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

            if (!(bool)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }

            // Each stored order code selects the template with the same suffix. A value that
            // matches none of the four cases leaves the current template unchanged.
            switch ((string)settings["NameOrder"])
            {
                case "LFN":
                    SearchListBox.ItemTemplate = Resources["ContactItemTemplateLFN"] as DataTemplate;
                    break;
                case "FLN":
                    SearchListBox.ItemTemplate = Resources["ContactItemTemplateFLN"] as DataTemplate;
                    break;
                case "NFL":
                    SearchListBox.ItemTemplate = Resources["ContactItemTemplateNFL"] as DataTemplate;
                    break;
                case "NLF":
                    SearchListBox.ItemTemplate = Resources["ContactItemTemplateNLF"] as DataTemplate;
                    break;
            }
            this.SearchBox.Focus();
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A contact matches when either its LFNname or its FLNname starts with the typed text,
            // ignoring case, so an empty box matches every contact. The query is deferred and runs
            // when the list enumerates it.
            var contacts = from contact in App.ViewModel.AllSafehouseContacts
                        where (contact.LFNname.StartsWith(SearchBox.Text, StringComparison.OrdinalIgnoreCase) || contact.FLNname.StartsWith(SearchBox.Text, StringComparison.OrdinalIgnoreCase))
                        select contact;
            this.SearchListBox.ItemsSource = contacts;
        }

        private void Contactbtn_Click(object sender, RoutedEventArgs e)
        {
            Button thisbox = sender as Button;
            // The button's DataContext is the contact bound to that list row.
            SafehouseContact thiscontact = thisbox.DataContext as SafehouseContact;

            string nextpage = string.Format("/MyContact.xaml?contactid={0}", thiscontact.ContactId);
            NavigationService.Navigate(new Uri(nextpage, UriKind.Relative));
        }

        private void ContextMenuEdit_Click(object sender, RoutedEventArgs e)
        {
            MenuItem thisitem = sender as MenuItem;
            SafehouseContact thiscontact = thisitem.DataContext as SafehouseContact;

            string nextpage = string.Format("/EditMyContact.xaml?newcontact=false&contactid={0}", thiscontact.ContactId);
            NavigationService.Navigate(new Uri(nextpage, UriKind.Relative));
        }

        private void ContextMenuDelete_Click(object sender, RoutedEventArgs e)
        {
            MenuItem thisitem = sender as MenuItem;
            SafehouseContact chosencontact = thisitem.DataContext as SafehouseContact;

            // Looks up the contact with the same ContactId in AllSafehouseContacts and deletes
            // that instance, not the row's bound object.
            var contactForDeleting =
                    from contact in App.ViewModel.AllSafehouseContacts
                                              where contact.ContactId == chosencontact.ContactId
                                              select contact;

            SafehouseContact thiscontact = contactForDeleting.FirstOrDefault();

            App.ViewModel.DeleteSafehouseContact(thiscontact);
            App.ViewModel.SaveChangesToDB();

            // After saving, the collections are reloaded and the search runs again. The list then
            // drops the deleted contact and keeps the current filter.
            App.ViewModel.LoadCollectionsFromDatabase();

            var contacts = from contact in App.ViewModel.AllSafehouseContacts
                        where (contact.LFNname.StartsWith(SearchBox.Text, StringComparison.OrdinalIgnoreCase) || contact.FLNname.StartsWith(SearchBox.Text, StringComparison.OrdinalIgnoreCase))
                        select contact;
            this.SearchListBox.ItemsSource = contacts;
        }

        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            if (App.PasswordMatches(this.passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                this.loginpopup.IsOpen = false;
            }
        }

    }
}
