/*
 * Shows one contact, held in app.editContact, as read-only text blocks with an edit button per
 * field, and sends each edit to a separate page with a type code in the query string.
 * OnNavigatedTo runs on every arrival. It builds a blank contact for a new-contact request, but
 * only while app.newContactFlag is false, or it looks one up by the contactid query value. It then
 * fills the blocks and shows or hides each button depending on whether its block has text. The
 * photo chooser's result is re-encoded as a small JPEG and stored on that same shared contact.
 * Save adds the contact to the view model only when the new-contact flag is set, then saves the
 * database. A login popup opens when the stored setting says the user is not logged in, and its OK
 * button closes it after a password match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.Windows.Media.Imaging;
using System.IO;
using System.IO.IsolatedStorage;
using Safehouse.ContactModel;

namespace Safehouse
{
    public partial class EditMyContact : PhoneApplicationPage
    {
        /// <summary>
        /// Application-wide settings store. The "UserLoggedIn" entry is read in OnNavigatedTo and
        /// set to true in popupokbtn_Click.
        /// </summary>
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Shared App instance. editContact and newContactFlag live on it rather than on this page,
        /// so the contact being edited stays the same while the edit pages are opened and closed.
        /// </summary>
        App app = System.Windows.Application.Current as App;
        /// <summary>
        /// One entry in listPicker. OnNavigatedTo assigns the Id values 0 to 8, and
        /// listPicker_SelectionChanged turns each Id into a target page and type code, so both
        /// methods must use the same numbering.
        /// </summary>
        public class OtherType
        {
            public int Id { get; set; }
            public string OtherItem { get; set; }
        }
        /// <summary>
        /// Created once in the constructor, where its Completed handler is attached, and shown by
        /// imagebtn_Click.
        /// </summary>
        Microsoft.Phone.Tasks.PhotoChooserTask photoChooserTask;
        /// <summary>
        /// Theme resource that is Visible under the dark theme. The constructor uses it to pick
        /// which of the two icon sets to show.
        /// </summary>
        Visibility darkBackgroundVisibility = (Visibility) Application.Current.Resources["PhoneDarkThemeVisibility"];
        /// <summary>
        /// Set to true only in newotherbtn_Click, just before the picker opens. SelectionChanged
        /// navigates only while it is true, so the selection change caused by clearing SelectedItem
        /// in newotherbtn_Click is ignored, because the flag is still false at that moment.
        /// </summary>
        private bool listisopen;
        public EditMyContact()
        {
            InitializeComponent();
            
            photoChooserTask = new Microsoft.Phone.Tasks.PhotoChooserTask();
            photoChooserTask.Completed += photoChooserTask_Completed;
            // Asks the chooser for a 500 by 500 image. GetImageBytes shrinks it again to 200 by
            // 200 before it is stored.
            photoChooserTask.PixelHeight = 500;
            photoChooserTask.PixelWidth = 500;
            photoChooserTask.ShowCamera = true;

            // Bind the page to the shared view model.
            this.DataContext = App.ViewModel;
            // Four icon pairs; for each pair exactly one image is visible, the addbtnimg set under
            // the dark theme and the addbtnimglight set otherwise.
            if (darkBackgroundVisibility == Visibility.Visible)
            {
                addbtnimg.Visibility = Visibility.Visible;
                addbtnimg2.Visibility = Visibility.Visible;
                addbtnimg3.Visibility = Visibility.Visible;
                addbtnimg4.Visibility = Visibility.Visible;
                addbtnimglight.Visibility = Visibility.Collapsed;
                addbtnimglight2.Visibility = Visibility.Collapsed;
                addbtnimglight3.Visibility = Visibility.Collapsed;
                addbtnimglight4.Visibility = Visibility.Collapsed;
            }
            else
            {
                addbtnimglight.Visibility = Visibility.Visible;
                addbtnimglight2.Visibility = Visibility.Visible;
                addbtnimglight3.Visibility = Visibility.Visible;
                addbtnimglight4.Visibility = Visibility.Visible;
                addbtnimg.Visibility = Visibility.Collapsed;
                addbtnimg2.Visibility = Visibility.Collapsed;
                addbtnimg3.Visibility = Visibility.Collapsed;
                addbtnimg4.Visibility = Visibility.Collapsed;
            }
        }
        void photoChooserTask_Completed(object sender, Microsoft.Phone.Tasks.PhotoResult e)
        {
            // Only an OK result is stored; a cancelled chooser leaves the contact's current image
            // bytes unchanged.
            if (e.TaskResult == Microsoft.Phone.Tasks.TaskResult.OK)
            {
                AddPhoto(e.ChosenPhoto);
            }
        }
        /// <summary>
        /// Decodes the JPEG stream into a bitmap of at most 200 by 200 pixels, then writes it back
        /// out at 200 by 200 with orientation 0 and quality 30. The bytes are copied out with
        /// ToArray before the using block disposes the memory stream.
        /// </summary>
        private byte[] GetImageBytes(Stream stream)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                WriteableBitmap writeableBitmap = PictureDecoder.DecodeJpeg(stream, 200, 200);
                writeableBitmap.SaveJpeg(ms, 200, 200, 0, 30);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Only the contact's UserImage bytes are replaced here. The userimage control is filled
        /// from those bytes in OnNavigatedTo.
        /// </summary>
        public void AddPhoto(Stream image)
        {
            byte[] imageBytes = GetImageBytes(image);

            app.editContact.UserImage = imageBytes;
        }

        private void imagebtn_Click(object sender, RoutedEventArgs e)
        {
            // If Show throws an InvalidOperationException, the user sees a message box instead of
            // the chooser.
            try
            {
                photoChooserTask.Show();
            }
            catch (System.InvalidOperationException)
            {
                MessageBox.Show("An error occurred.");
            }
        }

        /// <summary>
        /// Every arrival rebuilds all text and button visibility from app.editContact, including
        /// returns from the edit pages, so changes made there appear here.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if ((bool)settings["UserLoggedIn"] == false)
            {
                // The popup opens, but the rest of the page is still filled in behind it.
                loginpopup.IsOpen = true;
            }
            // A "newcontact" query value that converts to true selects the new-contact path; any
            // other value loads an existing contact.
            if (Convert.ToBoolean(NavigationContext.QueryString["newcontact"]))
            {
                // Once the blank contact exists, the flag stops returns from edit pages from
                // replacing it and losing the values entered so far. Save_Click also reads the
                // flag to decide whether the contact must be added.
                if (app.newContactFlag == false)
                {
                    // Every text field starts as an empty string, so the concatenations and Length
                    // checks below all work on a new contact. Both dates are set to 1801-01-01,
                    // which the code below treats as "no date" and shows as blank. CategoryId
                    // comes from the "newcontactcategory" query value, converted with
                    // Convert.ToInt16.
                    app.editContact = new SafehouseContact
                    {
                        FirstName = "",
                        LastName = "",
                        MiddleName = "",
                        Title = "",
                        Suffix = "",
                        Company = "",
                        Nickname = "",
                        Mobile = "",
                        Home = "",
                        Home2 = "",
                        Work = "",
                        Work2 = "",
                        Pager = "",
                        Companytel = "",
                        Anniversary = new DateTime(1801, 1, 1),
                        Birthday = new DateTime(1801, 1, 1),
                        Children = "",
                        HomeCity = "",
                        HomeCountry = "",
                        HomeCounty= "",
                        Homefax = "",
                        HomePostcode = "",
                        HomeStreet = "",
                        Jobtitle = "",
                        Notes = "",
                        OfficeLocation = "",
                        OtherCity = "",
                        OtherCountry = "",
                        OtherCounty = "",
                        Otheremail = "",
                        OtherPostcode = "",
                        OtherStreet = "",
                        SignificanOther = "",
                        WorkStreet = "",
                        WorkCity = "",
                        Website = "",
                        WorkCountry = "",
                        WorkCounty = "",
                        Workemail = "",
                        Workfax = "",
                        WorkPostcode = "",
                        Personalemail = "",
                        FirstnameKey = "",
                        FLNname = "",
                        LFNname = "",
                        NFLname = "",
                        NLFname = "",
                        LastnameKey = "",
                        NicknameKey = "",
                        CategoryId = Convert.ToInt16(NavigationContext.QueryString["newcontactcategory"])
                    };
                    app.newContactFlag = true;
                }
            }
            else
            {
                // Existing contact: the first contact in the view model whose ContactId equals the
                // "contactid" query value.
                app.editContact = App.ViewModel.AllSafehouseContacts.Where(contact => contact.ContactId == Convert.ToInt16(NavigationContext.QueryString["contactid"])).FirstOrDefault();
            }
            // The image is loaded only when bytes are stored; otherwise userimage keeps whatever
            // source it already had.
            if (app.editContact.UserImage != null)
            {
                MemoryStream ms = new MemoryStream(app.editContact.UserImage);
                BitmapImage result = new BitmapImage();
                result.SetSource(ms);
                userimage.Source = result;
            }
            // Trim removes only outer spaces. For example, Title "", FirstName "Ann", MiddleName
            // "", LastName "Lee", Suffix "" gives " Ann  Lee ", which becomes "Ann  Lee" with the
            // inner double space kept.
            nameBlock.Text = (app.editContact.Title + " " + app.editContact.FirstName + " " + app.editContact.MiddleName + " " + app.editContact.LastName + " " + app.editContact.Suffix).Trim();
            companyBlock.Text = app.editContact.Company;
            mobileBlock.Text = app.editContact.Mobile;
            homeBlock.Text = app.editContact.Home;
            home2Block.Text = app.editContact.Home2;
            workBlock.Text = app.editContact.Work;
            work2Block.Text = app.editContact.Work2;
            companyphoneBlock.Text = app.editContact.Companytel;
            pagerBlock.Text = app.editContact.Pager;
            homefaxBlock.Text = app.editContact.Homefax;
            workfaxBlock.Text = app.editContact.Workfax;
            personalemailBlock.Text = app.editContact.Personalemail;
            workemailBlock.Text = app.editContact.Workemail;
            otheremailBlock.Text = app.editContact.Otheremail;
            homeaddressBlock1.Text = app.editContact.HomeStreet;
            // Postcode, city and county joined by spaces. If all three are empty, the two spaces
            // trim away to "", which matters for the address length tests below.
            homeaddressBlock2.Text = (app.editContact.HomePostcode + " " + app.editContact.HomeCity + " " + app.editContact.HomeCounty).Trim();
            workaddressBlock1.Text = app.editContact.WorkStreet;
            workaddressBlock2.Text = (app.editContact.WorkPostcode + " " + app.editContact.WorkCity + " " + app.editContact.WorkCounty).Trim();
            otheraddressBlock1.Text = app.editContact.OtherStreet;
            otheraddressBlock2.Text = (app.editContact.OtherPostcode + " " + app.editContact.OtherCity + " " + app.editContact.OtherCounty).Trim();
            websiteBlock.Text = app.editContact.Website;
            // "d" is the current culture's short date pattern.
            birthdayBlock.Text = string.Format("{0}", app.editContact.Birthday.ToString("d"));
            // The 1801-01-01 value marks an unset birthday, so its text is blanked. An empty block
            // then hides birthdaybtn and puts the birthday entry into the picker.
            if (app.editContact.Birthday.Date == new DateTime(1801, 1, 1))
            {
                birthdayBlock.Text = "";
            }
            notesBlock.Text = app.editContact.Notes;
            anniversaryBlock.Text = string.Format("{0}", app.editContact.Anniversary.ToString("d"));
            if (app.editContact.Anniversary.Date == new DateTime(1801, 1, 1))
            {
                anniversaryBlock.Text = "";
            }
            significantotherBlock.Text = app.editContact.SignificanOther;
            childrenBlock.Text = app.editContact.Children;
            officelocationBlock.Text = app.editContact.OfficeLocation;
            jobtitleBlock.Text = app.editContact.Jobtitle;
            // The edit-name button shows if either the name or the company has text. Otherwise the
            // "new name" button shows in its place.
            if (nameBlock.Text.Length + companyBlock.Text.Length > 0)
            {
                newnamebtn.Visibility = Visibility.Collapsed;
                namebtn.Visibility = Visibility.Visible;
            }
            else
            {
                newnamebtn.Visibility = Visibility.Visible;
                namebtn.Visibility = Visibility.Collapsed;
            }
            // From here, each field's button is visible only when its block has text. A field with
            // no value therefore has no button until it is added through one of the "new" buttons.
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
            // The add-phone button hides only when all nine phone blocks have text. With one or
            // more empty, there is still a number to add.
            if (mobileBlock.Text.Length > 0 && homeBlock.Text.Length > 0 && home2Block.Text.Length > 0 && workBlock.Text.Length > 0 && work2Block.Text.Length > 0 && companyphoneBlock.Text.Length > 0 && pagerBlock.Text.Length > 0 && homefaxBlock.Text.Length > 0 && workfaxBlock.Text.Length > 0)
            {
                newphonebtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                newphonebtn.Visibility = Visibility.Visible;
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
            // The same rule for the three email blocks.
            if (personalemailBlock.Text.Length > 0 && workemailBlock.Text.Length > 0 && otheremailBlock.Text.Length > 0)
            {
                newemailbutton.Visibility = Visibility.Collapsed;
            }
            else
            {
                newemailbutton.Visibility = Visibility.Visible;
            }

            // The test adds the street length to the trimmed second line. For example, a street of
            // "" and a postcode of "AB" gives 0 + 2 = 2, so the button stays hidden, while a
            // three-character street alone shows it.
            if (homeaddressBlock1.Text.Length + homeaddressBlock2.Text.Length > 2)
            {
                homeaddressbtn.Visibility = Visibility.Visible;
            }
            else
            {
                homeaddressbtn.Visibility = Visibility.Collapsed;
            }
            if (workaddressBlock1.Text.Length + workaddressBlock2.Text.Length > 2)
            {
                workaddressbtn.Visibility = Visibility.Visible;
            }
            else
            {
                workaddressbtn.Visibility = Visibility.Collapsed;
            }
            if (otheraddressBlock1.Text.Length + otheraddressBlock2.Text.Length > 2)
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

            if (birthdayBlock.Text.Length > 0)
            {
                birthdaybtn.Visibility = Visibility.Visible;
            }
            else
            {
                birthdaybtn.Visibility = Visibility.Collapsed;
            }

            if (notesBlock.Text.Length > 0)
            {
                notesbtn.Visibility = Visibility.Visible;
            }
            else
            {
                notesbtn.Visibility = Visibility.Collapsed;
            }
            if (anniversaryBlock.Text.Length > 0)
            {
                anniversarybtn.Visibility = Visibility.Visible;
            }
            else
            {
                anniversarybtn.Visibility = Visibility.Collapsed;
            }
            if (significantotherBlock.Text.Length > 0)
            {
                significantotherbtn.Visibility = Visibility.Visible;
            }
            else
            {
                significantotherbtn.Visibility = Visibility.Collapsed;
            }
            if (childrenBlock.Text.Length > 0)
            {
                childrenbtn.Visibility = Visibility.Visible;
            }
            else
            {
                childrenbtn.Visibility = Visibility.Collapsed;
            }
            if (officelocationBlock.Text.Length > 0)
            {
                officelocationbtn.Visibility = Visibility.Visible;
            }
            else
            {
                officelocationbtn.Visibility = Visibility.Collapsed;
            }
            if (jobtitleBlock.Text.Length > 0)
            {
                jobtitlebtn.Visibility = Visibility.Visible;
            }
            else
            {
                jobtitlebtn.Visibility = Visibility.Collapsed;
            }
            // The "add other" button hides only when every optional field already has a value.
            // Address parts use the > 2 used for their buttons.
            if (homeaddressBlock1.Text.Length + homeaddressBlock2.Text.Length > 2 && workaddressBlock1.Text.Length + workaddressBlock2.Text.Length > 2 && otheraddressBlock1.Text.Length + otheraddressBlock2.Text.Length > 2 && websiteBlock.Text.Length > 0 && birthdayBlock.Text.Length > 0 && notesBlock.Text.Length > 0 && significantotherBlock.Text.Length > 0 && anniversaryBlock.Text.Length > 0  && childrenBlock.Text.Length > 0 && officelocationBlock.Text.Length > 0 && jobtitleBlock.Text.Length > 0)
            {
                newotherbtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                newotherbtn.Visibility = Visibility.Visible;
            }
            // The picker lists only the optional fields that are still empty, so "add other"
            // offers just what can be added. Each entry keeps its fixed Id.
            var itemtype = new List<OtherType>();
            // This is the exact complement of the > 2 test used for the address buttons. A single
            // address entry is offered while any of the three addresses is short, and choosing it
            // opens EditAddress with type 3.
            if (homeaddressBlock1.Text.Length + homeaddressBlock2.Text.Length < 3 || workaddressBlock1.Text.Length + workaddressBlock2.Text.Length < 3 || otheraddressBlock1.Text.Length + otheraddressBlock2.Text.Length < 3)
            {
                itemtype.Add(new OtherType
                {
                    Id = 0,
                    OtherItem = "地址"
                });
            }
            if (websiteBlock.Text.Length < 1)
            {
                itemtype.Add(new OtherType
                {
                    Id = 1,
                    OtherItem = "网站"
                });
            }
            if (birthdayBlock.Text.Length < 1)
            {
                itemtype.Add(new OtherType
                {
                    Id = 2,
                    OtherItem = "生日"
                });
            }
            if (notesBlock.Text.Length < 1)
            {
                itemtype.Add(new OtherType
                {
                    Id = 3,
                    OtherItem = "备注"
                });
            }
            if (anniversaryBlock.Text.Length < 1)
            {
                itemtype.Add(new OtherType
                {
                    Id = 4,
                    OtherItem = "周年纪念日"
                });
            }
            if (significantotherBlock.Text.Length < 1)
            {
                itemtype.Add(new OtherType
                {
                    Id = 5,
                    OtherItem = "其他要事"
                });
            }
            if (childrenBlock.Text.Length < 1)
            {
                itemtype.Add(new OtherType
                {
                    Id = 6,
                    OtherItem = "孩子"
                });
            }
            if (officelocationBlock.Text.Length < 1)
            {
                itemtype.Add(new OtherType
                {
                    Id = 7,
                    OtherItem = "办公地点"
                });
            }
            if (jobtitleBlock.Text.Length < 1)
            {
                itemtype.Add(new OtherType
                {
                    Id = 8,
                    OtherItem = "职位"
                });
            }

            // The source is replaced on each arrival, so entries for fields filled in since the
            // last visit drop out.
            listPicker.ItemsSource = itemtype;
            base.OnNavigatedTo(e);
        }

        private void namebtn_Click(object sender, RoutedEventArgs e)
        {
            // Go to the edit page
            NavigationService.Navigate(new System.Uri(string.Format("/EditName.xaml"), UriKind.Relative));
        }

        private void phonebtn_Click(object sender, RoutedEventArgs e)
        {
            // Shared by all phone buttons. The clicked button's TabIndex becomes the type value,
            // so the TabIndex set on each button decides which number the edit page changes.
            Button clickedBtn = sender as Button;
            // Go to the edit page
            NavigationService.Navigate(new System.Uri(string.Format("/EditPhoneNumber.xaml?type={0}", clickedBtn.TabIndex), UriKind.Relative));
        }

        private void emailbtn_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern for the email buttons: TabIndex is passed as the type.
            Button clickedBtn = sender as Button;
            // Go to the edit page
            NavigationService.Navigate(new System.Uri(string.Format("/EditEmail.xaml?type={0}", clickedBtn.TabIndex), UriKind.Relative));
        }

        private void addressbtn_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern for the address buttons. The "add other" picker opens this page with
            // type 3 instead.
            Button clickedBtn = sender as Button;
            // Go to the edit page
            NavigationService.Navigate(new System.Uri(string.Format("/EditAddress.xaml?type={0}", clickedBtn.TabIndex), UriKind.Relative));
        }

        private void otherbtn_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern for the other-field buttons. The picker uses types 0 to 5 for website,
            // notes, significant other, children, office location and job title.
            Button clickedBtn = sender as Button;
            // Go to the edit page
            NavigationService.Navigate(new System.Uri(string.Format("/EditOther.xaml?type={0}", clickedBtn.TabIndex), UriKind.Relative));
        }
        private void birthdaybtn_Click(object sender, RoutedEventArgs e)
        {
            // Used for date buttons; TabIndex becomes the type. The picker uses 0 for birthday and
            // 1 for anniversary.
            Button clickedBtn = sender as Button;
            // Go to the edit page
            NavigationService.Navigate(new System.Uri(string.Format("/EditDate.xaml?type={0}", clickedBtn.TabIndex), UriKind.Relative));
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // Only a contact built on the new-contact path is added. An existing contact was taken
            // from the view model's list, so saving alone writes its changes.
            if (app.newContactFlag == true)
            {
                App.ViewModel.AddSafehouseContact(app.editContact);
            }
            // Whichever branch ran, the view model's changes are then saved to the database.
            App.ViewModel.SaveChangesToDB();
            // Go to the contact page.
            NavigationService.Navigate(new System.Uri(string.Format("/MyContact.xaml?contactid={0}", app.editContact.ContactId), UriKind.Relative));
        }
        private void Cancel_Click(object sender, EventArgs e)
        {
            // Edits already made to app.editContact are not undone here; the page just goes back.
            NavigationService.GoBack();
        }

        private void newotherbtn_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first, so that picking the entry that was selected counts as a change too.
            listPicker.SelectedItem = null;
            // Set after the clear above, so only the user's pick from the opened list triggers
            // navigation.
            listisopen = true;
            listPicker.Open();
        }

        /// <summary>
        /// Turns the picked entry's Id into an edit page and type code. Ids 1, 3, 5, 6, 7 and 8
        /// open EditOther with types 0 to 5 in that order, Ids 2 and 4 open EditDate with types 0
        /// and 1, and Id 0 opens EditAddress with type 3.
        /// </summary>
        private void listPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listisopen == true)
            {
                OtherType item = (sender as ListPicker).SelectedItem as OtherType;
                // Cleared before navigating, so a later selection change that was not started by
                // newotherbtn_Click does not navigate again.
                listisopen = false;
                switch (item.Id)
                {
                    case 0:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditAddress.xaml?type=3"), UriKind.Relative));
                        break;
                    case 1:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditOther.xaml?type=0"), UriKind.Relative));
                        break;
                    case 2:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditDate.xaml?type=0"), UriKind.Relative));
                        break;
                    case 3:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditOther.xaml?type=1"), UriKind.Relative));
                        break;
                    case 4:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditDate.xaml?type=1"), UriKind.Relative));
                        break;
                    case 5:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditOther.xaml?type=2"), UriKind.Relative));
                        break;
                    case 6:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditOther.xaml?type=3"), UriKind.Relative));
                        break;
                    case 7:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditOther.xaml?type=4"), UriKind.Relative));
                        break;
                    case 8:
                        NavigationService.Navigate(new System.Uri(string.Format("/EditOther.xaml?type=5"), UriKind.Relative));
                        break;
                }
            }
        }

        /// <summary>
        /// Checks the password box entry and, on a match, marks the user as logged in.
        /// </summary>
        private void popupokbtn_Click(object sender, RoutedEventArgs e)
        {
            // The entry is checked, case-sensitively, against the stored password hash.
            // On a mismatch the popup simply stays open.
            if (App.PasswordMatches(passwordbox.Password))
            {
                // Stored in settings, so the next OnNavigatedTo does not reopen the popup.
                settings["UserLoggedIn"] = true;
                loginpopup.IsOpen = false;
            }
        }
    }
}
