/*
 * Lets the user view, add, replace or clear one of three postal addresses (home, work, other) on
 * the contact held in the App's editContact, which other pages share. On arrival, OnNavigatedTo
 * fills a three-entry picker with each slot's label or current address. It then either loads the
 * slot named by the "type" query value into the text boxes or, for a value of 3 or more,
 * preselects the first empty slot. The picker's selection handler keeps addresstype in step, and
 * Save or Delete write to that slot before going back. A password popup opens whenever the stored
 * UserLoggedIn flag is false.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace Safehouse
{
    public partial class EditAddress : PhoneApplicationPage
    {
        /// <summary>
        /// Application-wide settings; they must already hold a bool UserLoggedIn entry, because
        /// OnNavigatedTo indexes and casts it without a check.
        /// </summary>
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        App a = Application.Current as App;

        /// <summary>
        /// Index of the address slot that Save and Delete act on: 0 home, 1 work, 2 other, matching
        /// the order of the picker items.
        /// </summary>
        int addresstype = 0;
        /// <summary>
        /// Default picker labels for a slot with no address; OnNavigatedTo replaces each with a
        /// prefixed address when that slot is filled.
        /// </summary>
        string home = "住宅";
        string work = "工作";
        string other = "其它";
        /// <summary>
        /// One-line address summaries built in OnNavigatedTo; Save reuses them to decide whether a
        /// slot is already filled.
        /// </summary>
        string homeADR;
        string workADR;
        string otherADR;
        /// <summary>
        /// Picker item; its single property holds the text shown for one slot.
        /// </summary>
        public class AddressType
        {
            public string addresses { get; set; }
        }

        public EditAddress()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (!(bool)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }
            // Street, postcode, city and county are joined with four separator characters, and the
            // country is left out, so it never affects the filled check. Null parts concatenate as
            // empty text, so an address with every part blank gives ", " plus two spaces, which
            // has length 4.
            homeADR = a.editContact.HomeStreet + ", " + a.editContact.HomePostcode + " " + a.editContact.HomeCity + " " + a.editContact.HomeCounty;
            // A length above 4 means at least one part is non-empty; for example "1 Main St, AB1
            // 2CD Town Shire" becomes the label "home: 1 Main St, AB1 2CD Town Shire".
            if (homeADR.Length > 4)
            {
                home = "home: " + homeADR;
            }
            workADR = a.editContact.WorkStreet + ", " + a.editContact.WorkPostcode + " " + a.editContact.WorkCity + " " + a.editContact.WorkCounty;
            if (workADR.Length > 4)
            {
                work = "work: " + workADR;
            }
            otherADR = a.editContact.OtherStreet + ", " + a.editContact.OtherPostcode + " " + a.editContact.OtherCity + " " + a.editContact.OtherCounty;
            if (otherADR.Length > 4)
            {
                other = "other: " + otherADR;
            }
            List<AddressType> addresstypes = new List<AddressType>
            {
                new AddressType{addresses = home},
                new AddressType{addresses = work},
                new AddressType{addresses = other}
            };
            // The order of this list fixes the index meaning shared by addresstype and the query
            // value.
            listPicker.ItemsSource = addresstypes;
            

            // The page needs a numeric "type" query value, and non-numeric text makes
            // Convert.ToInt16 throw; 0 to 2 open an existing slot for editing, and a larger value
            // means adding a new address.
            if (Convert.ToInt16(NavigationContext.QueryString["type"]) < 3)
            {
                // Changing the selection also updates addresstype through
                // listPicker_SelectionChanged, so Save targets the same slot whose fields are
                // loaded below.
                listPicker.SelectedIndex = Convert.ToInt16(NavigationContext.QueryString["type"]);
                switch (System.Convert.ToInt16(NavigationContext.QueryString["type"]))
				{
		            case 0:
                        streetBox.Text = a.editContact.HomeStreet;
                        townBox.Text = a.editContact.HomeCity;
                        countyBox.Text = a.editContact.HomeCounty;
                        postcodeBox.Text = a.editContact.HomePostcode;
                        countryBox.Text = a.editContact.HomeCountry;
			            break;
		            case 1:
                        streetBox.Text = a.editContact.WorkStreet;
                        townBox.Text = a.editContact.WorkCity;
                        countyBox.Text = a.editContact.WorkCounty;
                        postcodeBox.Text = a.editContact.WorkPostcode;
                        countryBox.Text = a.editContact.WorkCountry;
			            break;
		            case 2:
                        streetBox.Text = a.editContact.OtherStreet;
                        townBox.Text = a.editContact.OtherCity;
                        countyBox.Text = a.editContact.OtherCounty;
                        postcodeBox.Text = a.editContact.OtherPostcode;
                        countryBox.Text = a.editContact.OtherCountry;
			            break;
		            default:
			            break;
				}
            }

            else
            {
                // Picks the first slot whose summary is still the 4-character empty form; if all
                // three are filled, no index is set here.
                if (homeADR.Length < 5)
                { listPicker.SelectedIndex = 0; }
                else if (workADR.Length < 5) { listPicker.SelectedIndex = 1; }
                else if (otherADR.Length < 5){ listPicker.SelectedIndex = 2; }
            }

            
        }


        private void Save_Click(object sender, EventArgs e)
        {
            // addresstype follows the picker's current choice, so the user can save into a
            // different slot from the one that was loaded.
            switch (addresstype)
            {
                case 0:
                    //home address
                    if (homeADR.Length > 4)
                    {
                        // A filled slot is overwritten only after the user confirms the replace
                        // prompt; choosing Cancel leaves the contact unchanged, and the page still
                        // returns.
                        if (MessageBox.Show("您已经有一个地址保存为地址类型了. 是否想用一个新的地址来代替它?", "替换邮箱", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            a.editContact.HomeStreet = streetBox.Text;
                            a.editContact.HomeCity = townBox.Text;
                            a.editContact.HomeCounty = countyBox.Text;
                            a.editContact.HomePostcode = postcodeBox.Text;
                            a.editContact.HomeCountry = countryBox.Text;
                        }
                    }
                    else
                    {
                        // For an empty slot, all five boxes are copied in directly, the country
                        // included.
                        a.editContact.HomeStreet = streetBox.Text;
                        a.editContact.HomeCity = townBox.Text;
                        a.editContact.HomeCounty = countyBox.Text;
                        a.editContact.HomePostcode = postcodeBox.Text;
                        a.editContact.HomeCountry = countryBox.Text;
                    }
                    break;
                case 1:
                    //work addresses
                    if (workADR.Length > 4)
                    {
                        if (MessageBox.Show("您已经有一个地址保存为邮箱地址类型了. 是否想用一个新的地址来代替它?", "替换邮箱", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            a.editContact.WorkStreet = streetBox.Text;
                            a.editContact.WorkCity = townBox.Text;
                            a.editContact.WorkCounty = countyBox.Text;
                            a.editContact.WorkPostcode = postcodeBox.Text;
                            a.editContact.WorkCountry = countryBox.Text;
                        }
                    }
                    else
                    {
                        a.editContact.WorkStreet = streetBox.Text;
                        a.editContact.WorkCity = townBox.Text;
                        a.editContact.WorkCounty = countyBox.Text;
                        a.editContact.WorkPostcode = postcodeBox.Text;
                        a.editContact.WorkCountry = countryBox.Text;
                    }
                    break;
                case 2:
                    //other addresses
                    if (otherADR.Length > 4)
                    {
                        if (MessageBox.Show("您已经有一个地址保存为地址类型了. 是否想用一个新的地址来代替它?", "替换邮箱", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            a.editContact.OtherStreet = streetBox.Text;
                            a.editContact.OtherCity = townBox.Text;
                            a.editContact.OtherCounty = countyBox.Text;
                            a.editContact.OtherPostcode = postcodeBox.Text;
                            a.editContact.OtherCountry = countryBox.Text;
                        }
                    }
                    else
                    {
                        a.editContact.OtherStreet = streetBox.Text;
                        a.editContact.OtherCity = townBox.Text;
                        a.editContact.OtherCounty = countyBox.Text;
                        a.editContact.OtherPostcode = postcodeBox.Text;
                        a.editContact.OtherCountry = countryBox.Text;
                    }
                    break;
            }
            // Runs for every outcome, including a declined replace.
            NavigationService.GoBack();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void Deletebtn_Click(object sender, EventArgs e)
        {
            // On OK, all five parts of the chosen slot become empty strings, so the next summary
            // for that slot has length 4 and counts as empty; declining still goes back without
            // changes.
            if (MessageBox.Show("Are you sure?", "Delete address", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                switch (addresstype)
                {
                    case 0:
                        a.editContact.HomeStreet = "";
                        a.editContact.HomeCity = "";
                        a.editContact.HomeCounty = "";
                        a.editContact.HomePostcode = "";
                        a.editContact.HomeCountry = "";
                        break;
                    case 1:
                        a.editContact.WorkStreet = "";
                        a.editContact.WorkCity = "";
                        a.editContact.WorkCounty = "";
                        a.editContact.WorkPostcode = "";
                        a.editContact.WorkCountry = "";
                        break;
                    case 2:
                        a.editContact.OtherStreet = "";
                        a.editContact.OtherCity = "";
                        a.editContact.OtherCounty = "";
                        a.editContact.OtherPostcode = "";
                        a.editContact.OtherCountry = "";
                        break;
                }
            }
            NavigationService.GoBack();
        }

        private void listPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps addresstype equal to the picker's index, which Save and Delete read.
            addresstype = listPicker.SelectedIndex;
        }


        /// <summary>
        /// Records the login in application settings and closes the popup only when
        /// App.PasswordMatches accepts the typed password; a wrong password leaves the popup open.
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
