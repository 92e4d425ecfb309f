/*
 * Lets a logged-in user add a contact category. On arrival a login popup opens when the
 * UserLoggedIn setting is false, and it closes only once the typed password matches. The add
 * button rejects a name that is already used, saves a nonempty one through App.ViewModel2, and
 * then opens ContactsPage for the new category.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Safehouse.CategoryModel;
using System.IO.IsolatedStorage;

namespace Safehouse
{
    public partial class AddCategory : PhoneApplicationPage
    {
        private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        public AddCategory()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Expects UserLoggedIn to exist in settings already: reading a missing key from
            // IsolatedStorageSettings throws instead of giving false.
            if (!(bool)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }

            base.OnNavigatedTo(e);
        }

        private void AddCategorybtn_Click(object sender, RoutedEventArgs e)
        {
            // Names are compared exactly and case-sensitively, so "Work" and "work" count as
            // different categories.
            foreach (ContactCategory category in App.ViewModel2.AllContactCategories)
            {
                if (category.Name == CategoryNameBox.Text)
                {
                    MessageBox.Show("该分类名称已存在.");
                    return;
                }
            }

            if (CategoryNameBox.Text.Length > 0)
            {
                ContactCategory newCategory = new ContactCategory { Name = CategoryNameBox.Text };
                App.ViewModel2.AddContactCategory(newCategory);

                // Id is read only after AddContactCategory because the database assigns it on
                // insert and copies it back into the entity; read earlier, it would still be 0.
                string nextpage = string.Format("/ContactsPage.xaml?categoryid={0}", newCategory.Id);
                NavigationService.Navigate(new Uri(nextpage, UriKind.Relative));
            }
        }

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
