/*
 * Shows one stored contact, picked by the contactid query value. It fills the page's text blocks
 * and hides each button or panel whose field is empty, then offers call, SMS, email, map, web,
 * edit and delete actions through phone tasks. OnNavigatedTo loads mycontact and contactname, and
 * every click handler later reads them. The call, email and map handlers choose a field by the
 * clicked button's TabIndex. Texting goes through a ListPicker built from the non-empty phone
 * fields, and listisopen lets only a picker opened by the text button send an SMS. A login popup
 * opens while the stored UserLoggedIn setting is false, and the back key and delete both navigate
 * to the contacts page of the contact's category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Safehouse.ContactModel;
using Microsoft.Phone.Tasks;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.IO.IsolatedStorage;

namespace Safehouse
{
    public partial class MyContact : PhoneApplicationPage
    {
        /// <summary>
        /// Set in OnNavigatedTo and read by every handler below, so the handlers depend on
        /// navigation having run first.
        /// </summary>
        SafehouseContact mycontact;
        /// <summary>
        /// Mixed-case full name with single spaces, passed to the call task as its display name;
        /// the on-screen name is an upper-cased copy.
        /// </summary>
        string contactname;
        /// <summary>
        /// Application-wide settings; the UserLoggedIn key is read on every navigation here and set
        /// to true by the password popup.
        /// </summary>
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// One picker row: PhoneNo is the shown text (a label prefix plus the number) and phone is
        /// the bare number that the SMS task receives.
        /// </summary>
        public class PhoneType
        {
            public string PhoneNo { get; set; }
            public string phone { get; set; }
        }

        public MyContact()
        {
            InitializeComponent();
        }

        // When page is navigated to, show the selected contact
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The indexer requires the UserLoggedIn key to exist already, and the stored value
            // must be a bool for the cast to succeed.
            if ((bool)settings["UserLoggedIn"] == false)
            {
                loginpopup.IsOpen = true;
            }

            (System.Windows.Application.Current as App).newContactFlag = false;

            // The query value must parse as an Int16, and the later lines dereference the match,
            // so contactid must name a contact present in AllSafehouseContacts.
            mycontact = App.ViewModel.AllSafehouseContacts.Where(contact => contact.ContactId == Convert.ToInt16(NavigationContext.QueryString["contactid"])).FirstOrDefault();

            // Null parts concatenate as empty strings. For example, Title "", FirstName "Ann",
            // MiddleName null, LastName "Lee" and Suffix "" give " Ann  Lee ".
            contactname = mycontact.Title + " " + mycontact.FirstName + " " + mycontact.MiddleName + " " + mycontact.LastName + " " + mycontact.Suffix;
            contactname = contactname.Trim();
            // A single Replace pass turns three spaces into two, so the loop repeats until no
            // double space remains; the example above ends as "Ann Lee" after the Trim and this
            // loop.
            while (contactname.Contains("  ")) { contactname = contactname.Replace("  "," "); }

            ContactNameBlock.Text = contactname.ToUpper().Trim();

            // UserImage holds encoded image bytes that BitmapImage decodes from the stream; with
            // no bytes, the control keeps its default source.
            if (mycontact.UserImage != null)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream(mycontact.UserImage);
                BitmapImage bmi = new BitmapImage();
                bmi.SetSource(ms);
                userimage.Source = bmi;
            }

            mobileBlock.Text = mycontact.Mobile;
            homeBlock.Text = mycontact.Home;
            home2Block.Text = mycontact.Home2;
            workBlock.Text = mycontact.Work;
            work2Block.Text = mycontact.Work2;
            companyphoneBlock.Text = mycontact.Companytel;
            pagerBlock.Text = mycontact.Pager;
            homefaxBlock.Text = mycontact.Homefax;
            workfaxBlock.Text = mycontact.Workfax;
            personalemailBlock.Text = mycontact.Personalemail;
            workemailBlock.Text = mycontact.Workemail;
            otheremailBlock.Text = mycontact.Otheremail;
            homeaddressBlock1.Text = mycontact.HomeStreet;
            // The second address line joins postcode, city and county. If only HomeCity is "X",
            // the text is " X " and the Trim below leaves "X"; with all three empty it becomes "".
            homeaddressBlock2.Text = mycontact.HomePostcode + " " + mycontact.HomeCity + " " + mycontact.HomeCounty;
            homeaddressBlock2.Text = homeaddressBlock2.Text.Trim();
            workaddressBlock1.Text = mycontact.WorkStreet;
            workaddressBlock2.Text = mycontact.WorkPostcode + " " + mycontact.WorkCity + " " + mycontact.WorkCounty;
            workaddressBlock2.Text = workaddressBlock2.Text.Trim();
            otheraddressBlock1.Text = mycontact.OtherStreet;
            otheraddressBlock2.Text = mycontact.OtherPostcode + " " + mycontact.OtherCity + " " + mycontact.OtherCounty;
            otheraddressBlock2.Text = otheraddressBlock2.Text.Trim();
            websiteBlock.Text = mycontact.Website;
            // Formatted with the short date pattern of the current culture.
            birthdayBlock.Text = string.Format("{0}", mycontact.Birthday.ToString("d"));
            // A birthday equal to either date compared here counts as unset, so the text is
            // emptied and the birthday panel collapses further down.
            if (mycontact.Birthday.Date == new DateTime(1801, 1, 1) || mycontact.Birthday.Date == DateTime.MinValue) { birthdayBlock.Text = ""; }
            notesBlock.Text = mycontact.Notes;
            anniversaryBlock.Text = string.Format("{0}", mycontact.Anniversary.ToString("d"));
            // Same rule as the birthday: either compared date clears the text, so the anniversary
            // panel hides.
            if (mycontact.Anniversary.Date == new DateTime(1801, 1, 1) || mycontact.Anniversary.Date == DateTime.MinValue) { anniversaryBlock.Text = ""; }
            significantotherBlock.Text = mycontact.SignificanOther;
            childrenBlock.Text = mycontact.Children;
            officelocationBlock.Text = mycontact.OfficeLocation;
            jobtitleBlock.Text = mycontact.Jobtitle;
            companyBlock.Text = mycontact.Company;

            // Each phone, email and website button below is shown only when its text block holds
            // at least one character, so users can't start an action on an empty field.
            if (mobileBlock.Text.Length > 0)
            {
                mobilebtn.Visibility = Visibility.Visible;
            }
            else
            {
                mobilebtn.Visibility = Visibility.Collapsed;
            }
            if (homeBlock.Text.Length > 0)
            {
                homebtn.Visibility = Visibility.Visible;
            }
            else
            {
                homebtn.Visibility = Visibility.Collapsed;
            }
            if (home2Block.Text.Length > 0)
            {
                home2btn.Visibility = Visibility.Visible;
            }
            else
            {
                home2btn.Visibility = Visibility.Collapsed;
            }
            if (workBlock.Text.Length > 0)
            {
                workbtn.Visibility = Visibility.Visible;
            }
            else
            {
                workbtn.Visibility = Visibility.Collapsed;
            }
            if (work2Block.Text.Length > 0)
            {
                work2btn.Visibility = Visibility.Visible;
            }
            else
            {
                work2btn.Visibility = Visibility.Collapsed;
            }
            if (companyphoneBlock.Text.Length > 0)
            {
                companyphonebtn.Visibility = Visibility.Visible;
            }
            else
            {
                companyphonebtn.Visibility = Visibility.Collapsed;
            }
            if (pagerBlock.Text.Length > 0)
            {
                pagerbtn.Visibility = Visibility.Visible;
            }
            else
            {
                pagerbtn.Visibility = Visibility.Collapsed;
            }
            if (homefaxBlock.Text.Length > 0)
            {
                homefaxbtn.Visibility = Visibility.Visible;
            }
            else
            {
                homefaxbtn.Visibility = Visibility.Collapsed;
            }
            if (workfaxBlock.Text.Length > 0)
            {
                workfaxbtn.Visibility = Visibility.Visible;
            }
            else
            {
                workfaxbtn.Visibility = Visibility.Collapsed;
            }
            // This uses the same nine phone fields that fill the picker list below, so the text
            // button is visible exactly when the picker will have at least one row.
            if (mobileBlock.Text.Length > 0 || homeBlock.Text.Length > 0 || home2Block.Text.Length  > 0 || workBlock.Text.Length > 0 ||
                work2Block.Text.Length > 0 || companyphoneBlock.Text.Length > 0 || pagerBlock.Text.Length > 0 ||
                homefaxBlock.Text.Length > 0 || workfaxBlock.Text.Length > 0)
            {
                textbtn.Visibility = Visibility.Visible;
            }
            else
            {
                textbtn.Visibility = Visibility.Collapsed;
            }
            if (personalemailBlock.Text.Length > 0)
            {
                personalemailbtn.Visibility = Visibility.Visible;
            }
            else
            {
                personalemailbtn.Visibility = Visibility.Collapsed;
            }
            if (workemailBlock.Text.Length > 0)
            {
                workemailbtn.Visibility = Visibility.Visible;
            }
            else
            {
                workemailbtn.Visibility = Visibility.Collapsed;
            }
            if (otheremailBlock.Text.Length > 0)
            {
                otheremailbtn.Visibility = Visibility.Visible;
            }
            else
            {
                otheremailbtn.Visibility = Visibility.Collapsed;
            }
            // Both address lines count toward the threshold. Because line two was trimmed,
            // all-empty parts give 0; a combined length of 1 or 2 (street "" and line two "AB")
            // also hides the map button.
            int lengthhome = homeaddressBlock1.Text.Length + homeaddressBlock2.Text.Length;
            if (lengthhome > 2)
            {
                homeaddressbtn.Visibility = Visibility.Visible;
            }
            else
            {
                homeaddressbtn.Visibility = Visibility.Collapsed;
            }
            int lengthwork = workaddressBlock1.Text.Length + workaddressBlock2.Text.Length;
            if (lengthwork > 2)
            {
                workaddressbtn.Visibility = Visibility.Visible;
            }
            else
            {
                workaddressbtn.Visibility = Visibility.Collapsed;
            }
            int lengthother = otheraddressBlock1.Text.Length + otheraddressBlock2.Text.Length;
            if (lengthother > 2)
            {
                otheraddressbtn.Visibility = Visibility.Visible;
            }
            else
            {
                otheraddressbtn.Visibility = Visibility.Collapsed;
            }
            if (websiteBlock.Text.Length > 0)
            {
                websitebtn.Visibility = Visibility.Visible;
            }
            else
            {
                websitebtn.Visibility = Visibility.Collapsed;
            }
            // The detail panels follow the same rule as the buttons: any non-empty text shows its
            // panel.
            if (birthdayBlock.Text.Length > 0)
            {
                birthdayPanel.Visibility = Visibility.Visible;
            }
            else
            {
                birthdayPanel.Visibility = Visibility.Collapsed;
            }
            if (notesBlock.Text.Length > 0)
            {
                notesPanel.Visibility = Visibility.Visible;
            }
            else
            {
                notesPanel.Visibility = Visibility.Collapsed;
            }
            if (anniversaryBlock.Text.Length > 0)
            {
                anniversaryPanel.Visibility = Visibility.Visible;
            }
            else
            {
                anniversaryPanel.Visibility = Visibility.Collapsed;
            }
            if (significantotherBlock.Text.Length > 0)
            {
                significantotherPanel.Visibility = Visibility.Visible;
            }
            else
            {
                significantotherPanel.Visibility = Visibility.Collapsed;
            }
            if (childrenBlock.Text.Length > 0)
            {
                childrenPanel.Visibility = Visibility.Visible;
            }
            else
            {
                childrenPanel.Visibility = Visibility.Collapsed;
            }
            if (officelocationBlock.Text.Length > 0)
            {
                officelocationPanel.Visibility = Visibility.Visible;
            }
            else
            {
                officelocationPanel.Visibility = Visibility.Collapsed;
            }
            if (jobtitleBlock.Text.Length > 0)
            {
                jobtitlePanel.Visibility = Visibility.Visible;
            }
            else
            {
                jobtitlePanel.Visibility = Visibility.Collapsed;
            }
            // Unlike the other checks, this tests the model value directly, including a null
            // check, rather than the text block.
            if (mycontact.Company != null && mycontact.Company.Length > 0)
            {
                companyPanel.Visibility = Visibility.Visible;
            }
            else
            {
                companyPanel.Visibility = Visibility.Collapsed;
            }
            // set item source for the multi phone list picker
            List<PhoneType> phonelist = new List<PhoneType>();
            // Rows are added in the same order as the phone buttons (mobile, home, home 2, work,
            // work 2, company, pager, home fax, work fax), and empty fields are skipped.
            if (mobileBlock.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "手机: " + mycontact.Mobile, phone = mycontact.Mobile });
            }
            if (homeBlock.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "住宅: " + mycontact.Home, phone = mycontact.Home });
            }
            if (home2Block.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "住宅 2: " + mycontact.Home2, phone = mycontact.Home2});
            }
            if (workBlock.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "工作: " + mycontact.Work, phone = mycontact.Work });
            }
            if (work2Block.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "工作 2: " + mycontact.Work2, phone = mycontact.Work2 });
            }
            if (companyphoneBlock.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "公司: " + mycontact.Companytel, phone = mycontact.Companytel });
            }
            if (pagerBlock.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "传呼机: " + mycontact.Pager, phone = mycontact.Pager });
            }
            if (homefaxBlock.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "家庭传真: " + mycontact.Homefax, phone = mycontact.Homefax});
            }
            if (workfaxBlock.Text.Length > 0)
            {
                phonelist.Add(new PhoneType { PhoneNo = "工作传真: " + mycontact.Workfax, phone = mycontact.Workfax });
            }
            // A new list is built on every navigation, so the picker reflects the contact's
            // current fields after an edit.
            listPicker.ItemsSource = phonelist;

            // The base handler runs last, after all fields and visibilities are set.
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// True only between the text button opening the picker and the first selection handled, so
        /// that other selection changes send no SMS.
        /// </summary>
        private bool listisopen = false;
        // Call the contact
        private void makecall_Click(object sender, RoutedEventArgs e)
        {
                Button thebutton = sender as Button;
                PhoneCallTask call = new PhoneCallTask();
                call.DisplayName = contactname.Trim();
                // The button's TabIndex selects the number: 0 mobile through 8 work fax, in the
                // order the buttons are declared above. An index outside 0–8 leaves PhoneNumber
                // unset.
                switch (thebutton.TabIndex)
                {
                        case 0:
                            call.PhoneNumber = mycontact.Mobile;
                            break;
                        case 1:
                            call.PhoneNumber = mycontact.Home;
                            break;
                        case 2:
                            call.PhoneNumber = mycontact.Home2;
                            break;
                        case 3:
                            call.PhoneNumber = mycontact.Work;
                            break;
                        case 4:
                            call.PhoneNumber = mycontact.Work2;
                            break;
                        case 5:
                            call.PhoneNumber = mycontact.Companytel;
                            break;
                        case 6:
                            call.PhoneNumber = mycontact.Pager;
                            break;
                        case 7:
                            call.PhoneNumber = mycontact.Homefax;
                            break;
                        case 8:
                            call.PhoneNumber = mycontact.Workfax;
                            break;
                }
                // Hands off to the phone's dialer task; this page is left in the background.
                call.Show();
        }

        // Open the ListPicker for Text/SMS contact
        private void sendtext_Click(object sender, RoutedEventArgs e)
        {
            // The selection is cleared before listisopen is set true, so any SelectionChanged that
            // this reset raises finds the flag false and sends nothing. Clearing it also lets the
            // user pick the same number again.
            this.listPicker.SelectedItem = null;
            listisopen = true;
            this.listPicker.Open();
        }

        // Send Email to Contact
        private void sendemail_Click(object sender, RoutedEventArgs e)
        {
            Button thebutton = sender as Button;
            EmailComposeTask email = new EmailComposeTask();

            // TabIndex 0, 1 and 2 pick personal, work and other email; any other index leaves To
            // unset.
            switch (thebutton.TabIndex)
            {
                case 0:
                    email.To = mycontact.Personalemail;
                    break;
                case 1:
                    email.To = mycontact.Workemail;
                    break;
                case 2:
                    email.To = mycontact.Otheremail;
                    break;
            }
            email.Show();
        }

        // Map the address
        private void mapaddress_Click(object sender, RoutedEventArgs e)
        {
            Button thebutton = sender as Button;
            BingMapsTask maps = new BingMapsTask();

            // The search term uses the displayed address lines, already joined and trimmed, rather
            // than the raw model fields; TabIndex 0, 1 and 2 pick home, work and other.
            switch (thebutton.TabIndex)
            {
                case 0:
                    maps.SearchTerm = homeaddressBlock1.Text + " " + homeaddressBlock2.Text;
                    break;
                case 1:
                    maps.SearchTerm = workaddressBlock1.Text + " " + workaddressBlock2.Text;
                    break;
                case 2:
                    maps.SearchTerm = otheraddressBlock1.Text + " " + otheraddressBlock2.Text;
                    break;
            }
            // A low zoom value is passed with the address search.
            maps.ZoomLevel = 2;
            maps.Show();
        }
        // Visit the website
        private void visitwebsite_Click(object sender, RoutedEventArgs e)
        {
            WebBrowserTask web = new WebBrowserTask();
            Uri website;
            // Only an absolute URI opens the browser. A website stored without a scheme fails
            // TryCreate, and the click then does nothing.
            if (Uri.TryCreate(mycontact.Website, UriKind.Absolute, out website))
            {
                web.Uri = website;
                web.Show();
            }
        }
        // Edit current contact
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Opens the edit page for this same contact, with newcontact=false so it edits rather
            // than creates.
            string page = string.Format("/EditMyContact.xaml?newcontact=false&contactid={0}",mycontact.ContactId);
            NavigationService.Navigate(new Uri(page, UriKind.Relative));
        }
        // Delete the current contact and go back to prior page
        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            // The contact is looked up again by id in the view model's collection, so the object
            // passed to delete is the collection's own instance.
            SafehouseContact contactToDelete = App.ViewModel.AllSafehouseContacts.Where(contact => contact.ContactId == mycontact.ContactId).FirstOrDefault();

            // The target page is built before the delete because it needs the contact's
            // CategoryId.
            string page = string.Format("/ContactsPage.xaml?categoryid={0}", contactToDelete.CategoryId);
            
            App.ViewModel.DeleteSafehouseContact(contactToDelete);
            // The deletion is persisted to the database before leaving the page.
            App.ViewModel.SaveChangesToDB();

            NavigationService.Navigate(new Uri(page, UriKind.Relative));
        }
        // Text the phone number selected in the List Picker
        private void listPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes that were not started by the text button, including the
            // reset in sendtext_Click.
            if (listisopen)
            {
                ListPicker picker = sender as ListPicker;
                PhoneType item = picker.SelectedItem as PhoneType;

                // Cleared before the SMS task opens, so a later selection change on return sends
                // no second message.
                listisopen = false;

                SmsComposeTask sms = new SmsComposeTask();
                // The SMS goes to the bare number, not the labelled PhoneNo text shown in the
                // picker.
                sms.To = item.phone;
                sms.Show();
            }
        }

        // Go back to the contacts page of the contact's category when the back button is pressed
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the default back navigation and navigating forward makes the back key
            // always land on the contact's category list, whatever page came before.
            e.Cancel = true;
            base.OnBackKeyPress(e);
            string page = string.Format("/ContactsPage.xaml?categoryid={0}", mycontact.CategoryId);
            NavigationService.Navigate(new Uri(page, UriKind.Relative));
        }

        // Check password to open system
        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            // On a match the flag is stored as true, so later navigations skip the popup; on a
            // mismatch the popup simply stays open with no message.
            if (App.PasswordMatches(passwordbox.Password))
            {
                settings["UserLoggedIn"] = true;
                loginpopup.IsOpen = false;
            }
        }
    }
}
