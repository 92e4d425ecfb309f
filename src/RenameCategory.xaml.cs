/*
 * Renames a contact category, behind the shared login popup. OnNavigatedTo shows the old name,
 * which arrives in the ID query parameter, and opens the popup when UserLoggedIn is false. The
 * rename button rejects a name any category already uses, renames the matching category, saves
 * through ViewModel2 and opens ContactsPage for that category's Id.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Safehouse.CategoryModel;
using System.IO.IsolatedStorage;

namespace Safehouse
{
    public partial class RenameCategory : PhoneApplicationPage
    {
        /// <summary>
        /// The UserLoggedIn key must already exist here, because OnNavigatedTo casts it straight to
        /// bool.
        /// </summary>
        private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        public RenameCategory()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (!(bool)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }
            // The same query value is later compared with category names to find the category to
            // rename, so it carries a name rather than a numeric id.
            CategoryOldNameBlock.Text = NavigationContext.QueryString["ID"];
            
            base.OnNavigatedTo(e);
        }

        private void RenameCategorybtn_Click(object sender, RoutedEventArgs e)
        {

            bool samefoldernamebool = false;

            // The check is exact and case-sensitive, and it includes the category being renamed,
            // so typing its current name also counts as a duplicate. The message appears once per
            // matching category.
            foreach (ContactCategory foldername in App.ViewModel2.AllContactCategories)
            {
                if (foldername.Name == this.CategoryNewNameBox.Text)
                {
                    samefoldernamebool = true;
                    MessageBox.Show("This category name already exists.");
                }
            }
            
                {
                    // An empty new name does nothing and shows no message.
                    if ((CategoryNewNameBox.Text.Length > 0) && (samefoldernamebool == false))
                    {
                    var categoryForRenaming =
                            from category in App.ViewModel2.AllContactCategories
                                                      where category.Name == NavigationContext.QueryString["ID"]
                                                      select category;

                    ContactCategory currentCategory = categoryForRenaming.FirstOrDefault();

                    currentCategory.Name = this.CategoryNewNameBox.Text;

                    App.ViewModel2.SaveChangesToDB();
                // Passes the category's Id so that ContactsPage opens the renamed category.
                string nextpage = string.Format("/ContactsPage.xaml?categoryid={0}", currentCategory.Id);
                NavigationService.Navigate(new Uri(nextpage, UriKind.Relative));

                }
                }
        }

        /// <summary>
        /// Closes the popup only when the password matches; a wrong one leaves it open with no
        /// message.
        /// </summary>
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
