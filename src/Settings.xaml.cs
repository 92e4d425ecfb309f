/*
 * Settings page for the password, the contact name order and backup; it also sets up first-run
 * defaults. A missing UserPassword key marks the first visit, and OnNavigatedTo then writes
 * default settings and creates a starting category. On every visit it opens the login popup when
 * needed, fills the order picker from the stored NameOrder code and shows or hides the trial
 * controls. Picker changes go into the in-memory settings, and Save_Click or a password change
 * calls settings.Save to persist them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using Safehouse.CategoryModel;


namespace Safehouse
{
    public partial class Settings : PhoneApplicationPage
    {
        IsolatedStorageSettings settings;
        MarketplaceDetailTask _marketPlaceDetailTask = new MarketplaceDetailTask();
        /// <summary>
        /// Stays false while OnNavigatedTo rebuilds the picker and becomes true once setup ends.
        /// The picker and password handlers do nothing while it is false.
        /// </summary>
        bool pageloadflag;

        public Settings()
        {
            InitializeComponent();
            settings = IsolatedStorageSettings.ApplicationSettings;
        }
        
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Coming back from Backup rebinds the picker; that selection must not overwrite the stored order.
            pageloadflag = false;
            if (!settings.Contains("UserPassword"))
            {
                // On first run the password is stored as an empty string, not a hash, and
                // UserLoggedIn starts true, so the login popup does not open on that visit.
                settings.Add("UserPassword", "");
                settings.Add("NameOrder", "LFN");
                settings.Add("UserLoggedIn", true);
                settings.Save();
                //adding folders
                ContactCategory defaultCategory = new ContactCategory() {Name = "联系人"};
                App.ViewModel2.AddContactCategory(defaultCategory);

                App.ViewModel2.LoadCollectionsFromDatabase();
                MessageBox.Show("这是您第一次使用该应用程序. 请设置一个密码");
            }
           
            if (!(bool)settings["UserLoggedIn"]) // if the user is not logged in - pop up the login to force-enter the password - doesn't open directly the settings menu without entering the password
            {
                loginpopup.IsOpen = true;
            }

                // The four display strings follow picker indexes 0 to 3, which map to LFN, FLN,
                // NLF and NFL both here and in listPicker_SelectionChanged.
                NameOrder[] nameorders = new NameOrder[]
                {
                    new NameOrder { nameorder = "姓, 名,\u00A0昵称"},
                    new NameOrder { nameorder = "名, 姓, 昵称"},
                    new NameOrder { nameorder = "昵称, 姓, 名"},
                    new NameOrder { nameorder = "昵称, 名, 姓"}
                };
                this.listPicker.ItemsSource = nameorders;

                switch ((string)settings["NameOrder"])
                {
                    case "LFN":
                        this.listPicker.SelectedIndex = 0;
                        break;
                    case "FLN":
                        this.listPicker.SelectedIndex = 1;
                        break;
                    case "NLF":
                        this.listPicker.SelectedIndex = 2;
                        break;
                    case "NFL":
                        this.listPicker.SelectedIndex = 3;
                        break;
                    default:
                        break;
                }

                //Paid version checker begin
                if ((Application.Current as App).IsTrial)
                {
                    // In the trial, the name order cannot be changed, and the buy button and info
                    // text are shown instead.
                    this.listPicker.IsEnabled = false;
                    this.buyfullversion_btn.Visibility = Visibility.Visible;
                    this.infoblock.Visibility = Visibility.Visible;
                }
                else
                {
                    this.listPicker.IsEnabled = true;
                    this.buyfullversion_btn.Visibility = Visibility.Collapsed;
                    this.infoblock.Visibility = Visibility.Collapsed;
                }
                //Paid version checker end

                pageloadflag = true;

                base.OnNavigatedTo(e);
        }

        private void Save_Click(object sender, EventArgs e)
        {
            settings.Save();
            // Persists whatever the picker and password handlers changed, then opens the contacts
            // page with categoryid 1.
            NavigationService.Navigate(new Uri("/ContactsPage.xaml?categoryid=1", UriKind.Relative));
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void UserPasswordBox2_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The warning updates only while the confirmation box is typed in; editing just the
            // first box does not refresh it.
            if(this.UserPasswordBox2.Password != this.UserPasswordBox1.Password)
            {
                this.PasswordWarning.Visibility = Visibility.Visible;
            }
            else
            {
                this.PasswordWarning.Visibility = Visibility.Collapsed;
            }
        }

        private void Backupbtn_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Backup.xaml", UriKind.Relative));
        }

        private void listPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the selection events raised while OnNavigatedTo assigns ItemsSource and
            // SelectedIndex.
            if (pageloadflag)
            {
                switch (this.listPicker.SelectedIndex)
                {
                    case 0:
                        settings["NameOrder"] = "LFN";
                        break;
                    case 1:
                        settings["NameOrder"] = "FLN";
                        break;
                    case 2:
                        settings["NameOrder"] = "NLF";
                        break;
                    case 3:
                        settings["NameOrder"] = "NFL";
                        break;
                    default:
                        break;
                }
            }
        }

        private void changepassbtn_Click(object sender, RoutedEventArgs e)
        {
            if (pageloadflag)
            {
                // Stores the hash only when both boxes agree, but saves the settings either way.
                // Two empty boxes count as agreeing and store the hash of an empty password.
                if (UserPasswordBox2.Password == UserPasswordBox1.Password)
                {
                    settings["UserPassword"] = App.HashPassword(this.UserPasswordBox2.Password);
                }
                settings.Save();
            }
        }

        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            if (App.PasswordMatches(this.passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                this.loginpopup.IsOpen = false;
            }
        }

        private void buyfullversion_btn_Click(object sender, RoutedEventArgs e)
        {
            string message = "Press OK to be navigated to the Marketplace.";
            MessageBoxResult result = MessageBox.Show( message, "Debug Trial", MessageBoxButton.OKCancel );

            // Cancel closes the dialog without opening the Marketplace.
            if ( result == MessageBoxResult.OK ) _marketPlaceDetailTask.Show();
        }

        /// <summary>
        /// Holds one display string for the order picker.
        /// </summary>
        public class NameOrder
        {
            public string nameorder { get; set; }
        }
    }
}
