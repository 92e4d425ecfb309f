/*
 * Edits one of nine phone numbers of the shared contact, with a list picker choosing the number
 * type and a text box holding the number. The picker's nine entries and every switch in the page
 * use the same index order, 0 mobile through 8 work fax, and phonetype carries the current index
 * between the handlers. For a "type" query value below 9, OnNavigatedTo loads that existing
 * number; for 9 or more, it selects the first empty slot. The user may then switch the picker,
 * which retargets Save and Delete. Save asks before overwriting a filled slot, and every button
 * returns to the previous page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using FlurryWP7SDK;
using System.IO.IsolatedStorage;

namespace Safehouse
{
    public partial class EditPhoneNumber : PhoneApplicationPage
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        App a = (App)App.Current;
        /// <summary>
        /// Index 0–8 of the number being edited. It is set from the query string, from the first
        /// empty slot or by listPicker_SelectionChanged, and read by Save_Click and
        /// Deletebtn_Click.
        /// </summary>
        private int phonetype;
        /// <summary>
        /// True until the first OnNavigatedTo finishes, so later navigations back to this same page
        /// instance keep the user's picker choice and typed number instead of reloading them.
        /// </summary>
        private bool navigationflag = true;

        /// <summary>
        /// Bare type labels shown for empty slots; the constructor replaces each one with the label
        /// plus the number when that slot is filled.
        /// </summary>
        private String mobile = "手机";
        private String home = "住宅";
        private String home2 = "住宅 2";
        private String work = "工作";
        private String work2 = "工作 2";
        private String company = "公司";
        private String pager = "传呼机";
        private String homefax = "家庭传真";
        private String workfax = "工作传真";
 
        /// <summary>
        /// Picker item wrapping a single display string in PhoneNo.
        /// </summary>
        public class PhoneType
        {
            public String PhoneNo { get; set; }
        }

        public EditPhoneNumber()
        {
            InitializeComponent();
            // Runs in the constructor, so a.editContact must already be set, with every number
            // property non-null, when the page is created. Example: Mobile "555" turns the first
            // entry into the mobile label followed by ": 555".
            if(a.editContact.Mobile.Length > 0) { mobile = "手机: " + a.editContact.Mobile; }
            if(a.editContact.Home.Length > 0) { home = "住宅: " + a.editContact.Home; }
            if(a.editContact.Home2.Length > 0) { home2 = "住宅 2: " + a.editContact.Home2; }
            if(a.editContact.Work.Length > 0) { work = "工作: " + a.editContact.Work; }
            if(a.editContact.Work2.Length > 0) { work2 = "工作 2: " + a.editContact.Work2; }
            if(a.editContact.Companytel.Length > 0) { company = "公司: " + a.editContact.Companytel; }
            if(a.editContact.Pager.Length > 0) { pager = "传呼机: " + a.editContact.Pager; }
            if(a.editContact.Homefax.Length > 0) { homefax = "家庭传真: " + a.editContact.Homefax; }
            if(a.editContact.Workfax.Length > 0) { workfax = "工作传真: " + a.editContact.Workfax; }
            // Item order here defines the indices used by phonetype and by every switch below;
            // reordering it would make the picker save into the wrong property.
            List<PhoneType> pts = new List<PhoneType>() { new PhoneType { PhoneNo = mobile }, new PhoneType { PhoneNo = home }, new PhoneType { PhoneNo = home2 }, new PhoneType { PhoneNo = work }, new PhoneType { PhoneNo = work2 }, new PhoneType { PhoneNo = company }, new PhoneType { PhoneNo = pager }, new PhoneType { PhoneNo = homefax }, new PhoneType { PhoneNo = workfax } };
            this.listPicker.ItemsSource = pts;
        }

        //When page is visited
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // The login check runs on every navigation, unlike the one-time initialization guarded
            // by navigationflag below.
            if (!(Boolean)settings["UserLoggedIn"])
            {
                loginpopup.IsOpen = true;
            }
            if (this.navigationflag)
            {
                // Throws if "type" is missing or not numeric.
                phonetype = Convert.ToInt16(NavigationContext.QueryString["type"]);
                if (phonetype < 9)
                {
                    // Changing the selection also raises SelectionChanged, which stores the same
                    // index into phonetype.
                    listPicker.SelectedIndex = phonetype;
                    switch(phonetype)
                    {
                        case 0:
                            phonenumberBox.Text = a.editContact.Mobile;
                            break;
                        case 1:
                            phonenumberBox.Text = a.editContact.Home;
                            break;
                        case 2:
                            phonenumberBox.Text = a.editContact.Home2;
                            break;
                        case 3:
                            phonenumberBox.Text = a.editContact.Work;
                            break;
                        case 4:
                            phonenumberBox.Text = a.editContact.Work2;
                            break;
                        case 5:
                            phonenumberBox.Text = a.editContact.Companytel;
                            break;
                        case 6:
                            phonenumberBox.Text = a.editContact.Pager;
                            break;
                        case 7:
                            phonenumberBox.Text = a.editContact.Homefax;
                            break;
                        case 8:
                            phonenumberBox.Text = a.editContact.Workfax;
                            break;
                    }
                }
                else
                {
                    // A type of 9 or more means adding a number, and this chain selects the first
                    // empty slot in picker order. For example, with mobile and home filled but
                    // home 2 empty, it selects index 2. If all nine are filled, the selection is
                    // left as it was. The text box is not loaded in this branch.
                    if (a.editContact.Mobile.Length == 0)
                    {
                        listPicker.SelectedIndex = 0;
                    }
                    else if (a.editContact.Home.Length == 0)
                    {
                        listPicker.SelectedIndex = 1;
                    }
                    else if (a.editContact.Home2.Length == 0)
                    {
                        listPicker.SelectedIndex = 2;
                    }
                    else if (a.editContact.Work.Length == 0)
                    {
                        listPicker.SelectedIndex = 3;
                    }
                    else if (a.editContact.Work2.Length == 0)
                    {
                        listPicker.SelectedIndex = 4;
                    }
                    else if (a.editContact.Companytel.Length == 0)
                    {
                        listPicker.SelectedIndex = 5;
                    }
                    else if (a.editContact.Pager.Length == 0)
                    {
                        listPicker.SelectedIndex = 6;
                    }
                    else if (a.editContact.Homefax.Length == 0)
                    {
                        listPicker.SelectedIndex = 7;
                    }
                    else if (a.editContact.Workfax.Length == 0)
                    {
                        listPicker.SelectedIndex = 8;
                    }
                    // Copies whatever index the picker holds after the chain, so Save and Delete
                    // target the chosen empty slot.
                    phonetype = listPicker.SelectedIndex;

                }
                this.navigationflag = false;
            }
        }

        //Save button has been clicked
        private void Save_Click(object sender, EventArgs e)
        {
            // Writes into the slot now selected, which may differ from the one the number was
            // loaded from; that loaded slot is not cleared. A filled target slot, including the
            // loaded one itself when editing, needs OK in a replace prompt, and Cancel keeps the
            // old number. Empty text is saved as well, blanking the slot.
            switch (phonetype)
            {
                case 0:
                    if (a.editContact.Mobile.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Mobile = phonenumberBox.Text; } }
                    else { a.editContact.Mobile = phonenumberBox.Text; }
                    break;
                case 1:
                    if (a.editContact.Home.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Home = phonenumberBox.Text; } }
                    else { a.editContact.Home = phonenumberBox.Text; }
                    break;
                case 2:
                    if (a.editContact.Home2.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Home2 = phonenumberBox.Text; } }
                    else { a.editContact.Home2 = phonenumberBox.Text; }
                    break;
                case 3:
                    if (a.editContact.Work.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Work = phonenumberBox.Text; } }
                    else { a.editContact.Work = phonenumberBox.Text; }
                    break;
                case 4:
                    if (a.editContact.Work2.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Work2 = phonenumberBox.Text; } }
                    else { a.editContact.Work2 = phonenumberBox.Text; }
                    break;
                case 5:
                    if (a.editContact.Companytel.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Companytel = phonenumberBox.Text; } }
                    else { a.editContact.Companytel = phonenumberBox.Text; }
                    break;
                case 6:
                    if (a.editContact.Pager.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Pager = phonenumberBox.Text; } }
                    else { a.editContact.Pager = phonenumberBox.Text; }
                    break;
                case 7:
                    if (a.editContact.Homefax.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Homefax = phonenumberBox.Text; } }
                    else { a.editContact.Homefax = phonenumberBox.Text; }
                    break;
                case 8:
                    if (a.editContact.Workfax.Length > 0) { if (MessageBox.Show("您已经有一个号码保存为电话号码类型了. 是否用一个新的号码来代替它?", "替换号码", MessageBoxButton.OKCancel) == MessageBoxResult.OK) { a.editContact.Workfax = phonenumberBox.Text; } }
                    else { a.editContact.Workfax = phonenumberBox.Text; }
                    break;
            }
            // Runs after any prompt, so a declined replacement still leaves the page.
            NavigationService.GoBack();
        }

        //Cancel button has been clicked
        private void Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        //Erase phone number has been clicked
        private void Deletebtn_Click(object sender, EventArgs e)
        {
            // One confirmation, then only the slot at phonetype is blanked; navigating back
            // happens whether or not the user confirms.
            if (MessageBox.Show("Are you sure?", "Delete Phone", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                switch (phonetype)
                {
                    case 0:
                        a.editContact.Mobile = "";
                        break;
                    case 1:
                        a.editContact.Home = "";
                        break;
                    case 2:
                        a.editContact.Home2 = "";
                        break;
                    case 3:
                        a.editContact.Work = "";
                        break;
                    case 4:
                        a.editContact.Work2 = "";
                        break;
                    case 5:
                        a.editContact.Companytel = "";
                        break;
                    case 6:
                        a.editContact.Pager = "";
                        break;
                    case 7:
                        a.editContact.Homefax = "";
                        break;
                    case 8:
                        a.editContact.Workfax = "";
                        break;
                }
            }
            NavigationService.GoBack();
        }

        //Selection of phone type changes
        private void listPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps phonetype in step with the picker, so Save and Delete act on the type the user
            // last chose; this also fires when OnNavigatedTo changes SelectedIndex.
            phonetype = listPicker.SelectedIndex;
        }

        //Password control
        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            // Same password check as the other edit pages; a failed match leaves the popup open.
            if (App.PasswordMatches(passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                loginpopup.IsOpen = false;
            }
        }

    }
}
