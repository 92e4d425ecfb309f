/*
 * Shows the contacts grouped by category as a pivot, with one page per category, each holding a
 * list box built in code on every navigation to the page. OnNavigatedTo opens a password popup
 * until the stored login flag is set, then builds the pages, filtering and ordering contacts by
 * trial status and the stored name order setting. The listBox array keeps the lists in pivot
 * order, so the category delete and contact delete handlers can rebind them by position after
 * reloading data. The other handlers read the selected pivot header or a clicked item's data
 * context and navigate to the matching page with query parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Safehouse.CategoryModel;
using Safehouse.ContactModel;
using System.ComponentModel;
using System.Data.Linq;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;



namespace Safehouse
{
    public partial class ContactsPage : PhoneApplicationPage
    {
        /// <summary>
        /// Slot i holds the list box of the i-th pivot page, in the order of AllContactCategories;
        /// the array has ten slots and is written by position in OnNavigatedTo and in both rebind
        /// loops.
        /// </summary>
        private ListBox[] listBox = new ListBox[10];
        private IsolatedStorageSettings settings;
        /// <summary>
        /// Purchase menu item, created once per page instance so the Contains check in
        /// OnNavigatedTo can tell whether it is already on the application bar.
        /// </summary>
        ApplicationBarMenuItem MenuItem1 = new ApplicationBarMenuItem();
        MarketplaceDetailTask _marketPlaceDetailTask = new MarketplaceDetailTask();

        // Constructor
        public ContactsPage()
        {
            InitializeComponent();
            
            settings = IsolatedStorageSettings.ApplicationSettings;
            
            //Set the data context of the page to the category view model
            this.DataContext = App.ViewModel2;

            MenuItem1.Text = "buy full version";
            MenuItem1.Click += new EventHandler(MenuItem1_Click);
        }

        // Password check
        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            // Only a matching password closes the popup; a wrong one leaves it open with no
            // message. Setting UserLoggedIn persists the login, so later visits to this page skip
            // the popup.
            if (App.PasswordMatches(passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                loginpopup.IsOpen = false;
            }
        }

        private void MenuItem1_Click(object sender, EventArgs e)
        {             
            // Opens the marketplace detail page; the menu item that triggers this is added to the
            // bar only in trial mode.
            _marketPlaceDetailTask.Show();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            
            // The cast requires the UserLoggedIn setting to hold a bool. The popup is only shown
            // over the page, and the pivot below is still built.
            if ((bool)settings["UserLoggedIn"] == false)
            {
                loginpopup.IsOpen = true;
            }
          
            
            
            
            // Starts as all contacts, and the branches below replace it for each category. The
            // queries are deferred, so they run when the list box enumerates its ItemsSource.
            IEnumerable<SafehouseContact> thespecificcontactcollectiontobind = from contact in App.ViewModel.AllSafehouseContacts select contact;
            int itemsCounter = 0;
            int chosenitem = 0;
            // Clearing first keeps repeated navigations to this page from appending a second set
            // of pages.
            ContactsPivot.Items.Clear();
            foreach (ContactCategory category in App.ViewModel2.AllContactCategories)
            {
                PivotItem pi = new PivotItem();
                pi.Header = category.Name;

                pi.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                pi.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

                Grid g = new Grid();
                listBox[itemsCounter] = new ListBox();


                // Trial mode ignores the NameOrder setting: each category shows at most its first
                // five contacts sorted by LFNname, so a category with eight contacts lists five.
                if ((Application.Current as App).IsTrial)
                {
                    listBox[itemsCounter].ItemTemplate = base.Resources["ContactItemTemplateLFN"] as DataTemplate;
                    thespecificcontactcollectiontobind = (from contact in App.ViewModel.AllSafehouseContacts where contact.CategoryId == category.Id select contact).OrderBy(contact => contact.LFNname).Take(5);
                    // The check runs once per category, so the item is added only on the first
                    // pass.
                    if (!this.ApplicationBar.MenuItems.Contains(MenuItem1))
                    {
                        this.ApplicationBar.MenuItems.Add(MenuItem1);
                    }

                }
                if ((Application.Current as App).IsTrial == false)
                {
                    // The NameOrder setting picks both the sort key and the matching item
                    // template; for example, FLN sorts by FLNname and uses ContactItemTemplateFLN.
                    switch ((string)settings["NameOrder"])
                    {

                        case "LFN":                        
                            thespecificcontactcollectiontobind = from contact in App.ViewModel.AllSafehouseContacts where contact.CategoryId == category.Id select contact;
                            thespecificcontactcollectiontobind = thespecificcontactcollectiontobind.OrderBy(contact => contact.LFNname);
                            listBox[itemsCounter].ItemTemplate = base.Resources["ContactItemTemplateLFN"] as DataTemplate;
                            break;

                        case "FLN":
                            thespecificcontactcollectiontobind = from contact in App.ViewModel.AllSafehouseContacts where contact.CategoryId == category.Id select contact;
                            thespecificcontactcollectiontobind = thespecificcontactcollectiontobind.OrderBy(contact => contact.FLNname);
                            listBox[itemsCounter].ItemTemplate = base.Resources["ContactItemTemplateFLN"] as DataTemplate;
                            break;

                        case "NFL":
                            thespecificcontactcollectiontobind = from contact in App.ViewModel.AllSafehouseContacts where contact.CategoryId == category.Id select contact;
                            thespecificcontactcollectiontobind = thespecificcontactcollectiontobind.OrderBy(contact => contact.NFLname);
                            listBox[itemsCounter].ItemTemplate = base.Resources["ContactItemTemplateNFL"] as DataTemplate;
                            break;

                        case "NLF":
                            thespecificcontactcollectiontobind = from contact in App.ViewModel.AllSafehouseContacts where contact.CategoryId == category.Id select contact;
                            thespecificcontactcollectiontobind = thespecificcontactcollectiontobind.OrderBy(contact => contact.NLFname);
                            listBox[itemsCounter].ItemTemplate = base.Resources["ContactItemTemplateNLF"] as DataTemplate;
                            break;

                    }                
                }

                listBox[itemsCounter].ItemsSource = thespecificcontactcollectiontobind;
                g.Children.Add(listBox[itemsCounter]);
                pi.Content = g;
                ContactsPivot.Items.Add(pi);
                // Compares the categoryid query value with the category Id as text, so
                // categoryid=3 selects the page of the category with Id 3. With no match,
                // chosenitem stays 0 and the first page is selected.
                if (this.NavigationContext.QueryString["categoryid"] == Convert.ToString(category.Id))
                {
                    chosenitem = itemsCounter;
                }

                itemsCounter++;
            }
            ContactsPivot.SelectedIndex = chosenitem;


            base.OnNavigatedTo(e);
        }

        // On adding new contact button click load add contact page
        private void Addbtn_Click(object sender, System.EventArgs e)
        {
            PivotItem PivotItemWheTheUserOnClicktheAddContactButton = ContactsPivot.SelectedItem as PivotItem;            
            String PivotItemName = PivotItemWheTheUserOnClicktheAddContactButton.Header as String;
            // The category is found by the header text of the selected page, so if two categories
            // share a name the first one is used.
            ContactCategory category = App.ViewModel2.AllContactCategories.Where(candidate => candidate.Name == PivotItemName).FirstOrDefault();
            string parameter = String.Format("/EditMyContact.xaml?newcontact=true&newcontactcategory={0}", category.Id);
            NavigationService.Navigate(new Uri(parameter, UriKind.Relative));

        }

        // On search button click navigate to search page
        private void Searchbtn_Click(object sender, System.EventArgs e)
        {
            NavigationService.Navigate(new Uri("/SearchContact.xaml", UriKind.Relative));
        }

        private void SettingsMenuItem_Click(object sender, System.EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.Relative));
        }

        // On add category button click load add category page
        private void AddCategoryMenuItem_Click(object sender, System.EventArgs e)
        {
            NavigationService.Navigate(new Uri("/AddCategory.xaml", UriKind.Relative));
        }

        // On delete category button click find the category name that the user wants to delete,
        // find the category with this name and, if it is not the default category, delete it and change all it's contacts category id
        // to id = 1; for the default category show a messagebox.
        private void DeleteCategoryMenuItem_Click(object sender, System.EventArgs e)
        {
            PivotItem PivotItemWheTheUserOnClicktheDeleteCategoryButton = ContactsPivot.SelectedItem as PivotItem;
            String PivotItemName = PivotItemWheTheUserOnClicktheDeleteCategoryButton.Header as String;
            ContactCategory wantedcategory = App.ViewModel2.AllContactCategories.Where(candidate => candidate.Name == PivotItemName).FirstOrDefault();


            // Id 1 is the default category that receives the contacts of deleted categories, so it
            // cannot itself be deleted; the message tells the user so.
            if (wantedcategory.Id == 1)
            {
                MessageBox.Show("无法删除默认分类");
            }
            else
            {
                // Nothing changes unless the user confirms with OK.
                if (MessageBox.Show("您确定要删除这个分类吗? 其下的联系人将被移动到默认分类", "删除分类", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Contacts are moved to the default category and saved before the category row
                    // itself is deleted.
                    IEnumerable<SafehouseContact> specificcontactwithspecificcategory = from contact in App.ViewModel.AllSafehouseContacts where contact.CategoryId == wantedcategory.Id select contact;
                    foreach (SafehouseContact contact in specificcontactwithspecificcategory)
                    {
                        contact.CategoryId = 1;
                    }
                    App.ViewModel.SaveChangesToDB();

                    App.ViewModel2.DeleteContactCategory(wantedcategory);
                    int removedIndex = ContactsPivot.SelectedIndex;
                    // Shifts the later list boxes one slot left so that slot i again matches pivot
                    // page i. For example, deleting page 1 copies slots 2 to 9 into 1 to 8 (length
                    // 10 - 1 - 1 = 8), and slot 9 keeps its previous reference.
                    Array.Copy(listBox, removedIndex + 1, listBox, removedIndex, listBox.Length - removedIndex - 1);
                    ContactsPivot.Items.Remove(PivotItemWheTheUserOnClicktheDeleteCategoryButton);
                    ContactsPivot.SelectedIndex = 0;



                    // Reloads the collections so the moved contacts carry their new category, then
                    // rebinds each remaining list by position with its category's contacts. Only
                    // ItemsSource is replaced, so each list keeps the template set in
                    // OnNavigatedTo.
                    App.ViewModel.LoadCollectionsFromDatabase();
                    IEnumerable<SafehouseContact> thespecificcontactcollectiontobind;
                    int counter = 0;
                    foreach (ContactCategory category in App.ViewModel2.AllContactCategories)
                    {
                        thespecificcontactcollectiontobind = from contact in App.ViewModel.AllSafehouseContacts where contact.CategoryId == category.Id select contact;
                        listBox[counter].ItemsSource = thespecificcontactcollectiontobind;
                        counter++;
                    }
                }
            }

        }

        private void RenameCategoryMenuItem_Click(object sender, System.EventArgs e)
        {
            PivotItem PivotItemWheTheUserOnClicktheRenameCategoryButton = ContactsPivot.SelectedItem as PivotItem;
            String PivotItemName = PivotItemWheTheUserOnClicktheRenameCategoryButton.Header as String;
            // The category is passed by name and escaped, because it is user text that may contain
            // characters with meaning in a query string.
            string parameter = String.Format("/RenameCategory.xaml?ID={0}", Uri.EscapeDataString(PivotItemName));
            NavigationService.Navigate(new Uri(parameter, UriKind.Relative));
        }

        private void Contactbtn_Click(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;
            // The button's data context is the contact of the list item the button belongs to.
            SafehouseContact chosencontact = bt.DataContext as SafehouseContact;

            string parameter = String.Format("/MyContact.xaml?contactid={0}", chosencontact.ContactId);
            NavigationService.Navigate(new Uri(parameter, UriKind.Relative));
        }


        // Edit contact - navigate to specific edit page
        private void ContextMenuEdit_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mitem = sender as MenuItem;
            SafehouseContact chosencontact = mitem.DataContext as SafehouseContact;
            string parameter = String.Format("/EditMyContact.xaml?newcontact=false&contactid={0}", chosencontact.ContactId);
            NavigationService.Navigate(new Uri(parameter, UriKind.Relative));
        }

        // Delete contact - find the contact and delete it from the database
        private void ContextMenuDelete_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mitem = sender as MenuItem;
            SafehouseContact chosencontact = mitem.DataContext as SafehouseContact;
            // Looks the contact up in the view model collection by ContactId and deletes that
            // instance rather than the bound object.
            IEnumerable<SafehouseContact> specificcontact = from contact in App.ViewModel.AllSafehouseContacts where contact.ContactId == chosencontact.ContactId select contact;
            App.ViewModel.DeleteSafehouseContact(specificcontact.FirstOrDefault());
            App.ViewModel.SaveChangesToDB();



            // Same rebind as after deleting a category: reload the data, then give slot i the
            // contacts of the i-th category.
            App.ViewModel.LoadCollectionsFromDatabase();
            IEnumerable<SafehouseContact> thespecificcontactcollectiontobind;
            int counter = 0;
            foreach (ContactCategory category in App.ViewModel2.AllContactCategories)
            {
                thespecificcontactcollectiontobind = from contact in App.ViewModel.AllSafehouseContacts where contact.CategoryId == category.Id select contact;
                listBox[counter].ItemsSource = thespecificcontactcollectiontobind;
                counter++;
            }

        }

        private void ContextMenuCategory_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mitem = sender as MenuItem;
            SafehouseContact chosencontact = mitem.DataContext as SafehouseContact;
            string parameter = String.Format("/ChangeCategory.xaml?contactid={0}", chosencontact.ContactId);
            NavigationService.Navigate(new Uri(parameter, UriKind.Relative));
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the back press and navigating to the main page makes the back key from
            // this page go to MainPage instead of the previous page.
            e.Cancel = true;
            base.OnBackKeyPress(e);
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

    }
}
