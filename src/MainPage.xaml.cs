/*
 * Login page that gates access to the contacts. Each time the page is shown, it adds a purchase
 * menu item in trial mode and sends the user to the settings page if no password is stored. The OK
 * button checks the entered password through App.PasswordMatches, stores a logged-in flag in
 * application settings and opens the contacts page for category 0. The back key clears the
 * navigation history, and the app bar buttons open marketplace, about and email tasks.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace Safehouse
{
    public partial class MainPage : PhoneApplicationPage
    {
        IsolatedStorageSettings settings;
        /// <summary>
        /// Read once when the page is created, so a theme change while the page exists is not
        /// reflected.
        /// </summary>
        private Visibility darkBackgroundVisibility = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"];
        // Constructor
        public MainPage()
        {
            InitializeComponent();
            settings = IsolatedStorageSettings.ApplicationSettings;
            // Exactly one of the two OK buttons is visible, chosen by whether the dark theme is
            // active.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                OKbtn.Visibility = Visibility.Visible;
                OKbtn2.Visibility = Visibility.Collapsed;
            }
            else
            {
                OKbtn2.Visibility = Visibility.Visible;
                OKbtn.Visibility = Visibility.Collapsed;
            }
            // The item is only set up here; OnNavigatedTo adds it to the app bar.
            MenuItem1.Text = "buy full version";
            MenuItem1.Click += new EventHandler(MenuItem1_Click);
         }

        // When Trial, Add MenuItem
        private ApplicationBarMenuItem MenuItem1 = new ApplicationBarMenuItem();
        /// <summary>
        /// Kept as a field, so every click reuses the same task instance.
        /// </summary>
        private MarketplaceDetailTask _marketPlaceDetailTask = new MarketplaceDetailTask();
        private void MenuItem1_Click(Object sender, EventArgs e)
        {
            _marketPlaceDetailTask.Show();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // The Contains check stops the item from being added again each time the user returns
            // to this page.
            if((App.Current as App).IsTrial && !this.ApplicationBar.MenuItems.Contains(MenuItem1))
            {
                this.ApplicationBar.MenuItems.Add(MenuItem1);
            }

            // With no stored password there is nothing to check against, so the user goes to
            // Settings first.
            if (!settings.Contains("UserPassword"))
            {
                NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.RelativeOrAbsolute));
            }
            base.OnNavigatedTo(e);
        }

        private void OKbtn_Click(object sender, RoutedEventArgs e)
        {
            if (App.PasswordMatches(UserPasswordBox.Password))
            {
                // Persisted in isolated storage settings along with the password.
                settings["UserLoggedIn"] = true;
                NavigationService.Navigate(new Uri("/ContactsPage.xaml?categoryid=0", UriKind.RelativeOrAbsolute));
            }
            else
            {
                // Fail!
                MessageBox.Show("密码错误");
            }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Empties the back stack without cancelling e, so the default back action finds
            // nothing behind this page and leaves the app.
            while (NavigationService.CanGoBack)
            {
                NavigationService.RemoveBackEntry();
            }
        }

        private void InfoAppBarButton_Click(object sender, EventArgs e)
        {
            Coding4Fun.Phone.Controls.AboutPrompt abtPrm = new Coding4Fun.Phone.Controls.AboutPrompt();
            abtPrm.Title = "联系人加密";
            abtPrm.Footer = "http://www.contosoapps.example\nfeedback@contosoapps.example";
            abtPrm.VersionNumber = "版本 1.2";
            abtPrm.Body = new DefaultAboutPrompt();
            abtPrm.Show();
        }

        private void RateAppBarButton_Click(object sender, EventArgs e)
        {
                MarketplaceReviewTask reviewApp = new MarketplaceReviewTask();
                reviewApp.Show();
        }

        private void MoreAppBarButton_Click(object sender, EventArgs e)
        {
            MarketplaceSearchTask searchApp = new MarketplaceSearchTask();
            // The search term makes the marketplace list the publisher's apps.
            searchApp.SearchTerms = "ContosoApps";
            searchApp.Show();
        }

        private void FeedbackAppBarButton_Click(object sender, EventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "feedback@contosoapps.example";
            emailComposeTask.Subject = "Munchkin Battle Companion feedback and error reporting";
            emailComposeTask.Show();
        }
    }
}
