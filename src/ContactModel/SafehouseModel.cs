/*
 * Maps contacts onto a LINQ to SQL local database on Windows Phone. SafehouseContact is the row
 * entity, with one mapped column for each stored field, and SafehouseContactDataContext exposes
 * those rows through its MyContacts table. Every property setter follows the same order: it
 * compares the new value with the field, raises PropertyChanging, stores the value, then raises
 * PropertyChanged. That order lets the DataContext's change tracker and any data-bound UI see each
 * edit, and nothing reaches the database until SubmitChanges runs on a context that tracks the
 * object. A database-generated ContactId is copied back after an insert, and a version column
 * guards updates against rows that changed since they were read.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Microsoft.Phone.Data.Linq;
using Microsoft.Phone.Data.Linq.Mapping; 

namespace Safehouse.ContactModel
{
    /// <summary>
    /// Contact Table object representing an entry in the contact table
    ///  
    /// </summary>
    [Table]
    public partial class SafehouseContact :INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// The constructor assigns nothing, so a new contact starts with every string and the image
        /// null, ContactId and CategoryId at 0, and both dates at default(DateTime) until they are
        /// set or loaded. LINQ to SQL needs a public parameterless constructor to create entities
        /// when it reads rows.
        /// </summary>
        public SafehouseContact()
        {
        }
        /// <summary>
        /// A new contact keeps 0 here until its insert is submitted. IsDbGenerated with
        /// AutoSync.OnInsert makes LINQ to SQL read back the identity value the database produced
        /// and write it through this property, so no code should rely on the id before
        /// SubmitChanges.
        /// </summary>
        private int _contactId;
        // Define ID: private field, public property - primary key, not null, identity
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int ContactId
        {
            get
            {
                return _contactId;
            }
            set
            {
                // Equal values skip the whole block, so assigning the current id again raises no
                // events and leaves the entity unmarked. Every other setter below uses the same
                // guard.
                if (_contactId != value)
                {
                    // PropertyChanging has to fire before the field changes. The tracker uses this
                    // event to capture the entity's state as it was before the edit, so moving the
                    // call after the assignment would record the new value as the original.
                    NotifyPropertyChanging("ContactId");
                    _contactId = value;
                    // Raised after the store, so listeners that read ContactId in their handler
                    // already see the new value.
                    NotifyPropertyChanged("ContactId");
                }
            }
        }

        /// <summary>
        /// Holds the raw picture bytes, or null when the contact has no image, which the nullable
        /// column permits.
        /// </summary>
        private byte[] _userImage;
        [Column(DbType = "image", CanBeNull = true)]
        public byte[] UserImage
        {
            get
            {
                return _userImage;
            }
            set
            {
                // For arrays, != compares references, not contents. Assigning a different array
                // with identical bytes still raises both events. Changing bytes inside the array
                // that is already stored raises nothing, so callers must assign a new array for
                // the edit to be noticed.
                if (_userImage != value)
                {
                    NotifyPropertyChanging("UserImage");
                    _userImage = value;
                    NotifyPropertyChanged("UserImage");
                }
            }
        }

        /// <summary>
        /// A [Column] with no arguments maps to a column named after the property, with the string
        /// allowed to be null. The same holds for every plain string column below.
        /// </summary>
        private string _firstName;
        [Column]
        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                // String != compares by value, so assigning an equal string held in a different
                // instance does nothing. Null and "" count as different values, so switching
                // between them does raise both events.
                if (_firstName != value)
                {
                    NotifyPropertyChanging("FirstName");
                    _firstName = value;
                    NotifyPropertyChanged("FirstName");
                }
            }
        }

        private string _lastName;
        [Column]
        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                if (_lastName != value)
                {
                    NotifyPropertyChanging("LastName");
                    _lastName = value;
                    NotifyPropertyChanged("LastName");
                }
            }
        }

        /// <summary>
        /// Company holds the organisation name only. Its phone number is kept apart in Companytel,
        /// and setting one never touches the other.
        /// </summary>
        private string _company;
        [Column]
        public string Company
        {
            get
            {
                return _company;
            }
            set
            {
                if (_company != value)
                {
                    NotifyPropertyChanging("Company");
                    _company = value;
                    NotifyPropertyChanged("Company");
                }
            }
        }

        /// <summary>
        /// MiddleName is stored on its own. None of the combined or key name columns further down
        /// are rebuilt when it changes.
        /// </summary>
        private string _middleName;
        [Column]
        public string MiddleName
        {
            get
            {
                return _middleName;
            }
            set
            {
                if (_middleName != value)
                {
                    NotifyPropertyChanging("MiddleName");
                    _middleName = value;
                    NotifyPropertyChanged("MiddleName");
                }
            }
        }

        private string _nickname; 
        [Column]
        public string Nickname
        {
            get
            {
                return _nickname;
            }
            set
            {
                if (_nickname != value)
                {
                    NotifyPropertyChanging("Nickname");
                    _nickname = value;
                    NotifyPropertyChanged("Nickname");
                }
            }
        }

        /// <summary>
        /// Title and Jobtitle are separate columns, and setting one leaves the other as it was.
        /// </summary>
        private string _title;
        [Column]
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    NotifyPropertyChanging("Title");
                    _title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        private string _suffix ;
        [Column]
        public string Suffix
        {
            get
            {
                return _suffix;
            }
            set
            {
                if (_suffix != value)
                {
                    NotifyPropertyChanging("Suffix");
                    _suffix = value;
                    NotifyPropertyChanged("Suffix");
                }
            }
        }

        /// <summary>
        /// Phone numbers are kept exactly as given. The setter neither trims nor validates, so "
        /// 123" and "123" count as different values and both notify.
        /// </summary>
        private string _mobile;
        [Column]
        public string Mobile
        {
            get
            {
                return _mobile;
            }
            set
            {
                if (_mobile != value)
                {
                    NotifyPropertyChanging("Mobile");
                    _mobile = value;
                    NotifyPropertyChanged("Mobile");
                }
            }
        }

        private string _home;
        [Column]
        public string Home
        {
            get
            {
                return _home;
            }
            set
            {
                if (_home != value)
                {
                    NotifyPropertyChanging("Home");
                    _home = value;
                    NotifyPropertyChanged("Home");
                }
            }
        }

        /// <summary>
        /// Home and Home2 are independent columns. Nothing here orders them, merges them or removes
        /// a duplicate number.
        /// </summary>
        private string _home2;
        [Column]
        public string Home2
        {
            get
            {
                return _home2;
            }
            set
            {
                if (_home2 != value)
                {
                    NotifyPropertyChanging("Home2");
                    _home2 = value;
                    NotifyPropertyChanged("Home2");
                }
            }
        }

        private string _work;
        [Column]
        public string Work
        {
            get
            {
                return _work;
            }
            set
            {
                if (_work != value)
                {
                    NotifyPropertyChanging("Work");
                    _work = value;
                    NotifyPropertyChanged("Work");
                }
            }
        }

        private string _work2;
        [Column]
        public string Work2
        {
            get
            {
                return _work2;
            }
            set
            {
                if (_work2 != value)
                {
                    NotifyPropertyChanging("Work2");
                    _work2 = value;
                    NotifyPropertyChanged("Work2");
                }
            }
        }

        /// <summary>
        /// Companytel sits beside the personal numbers but does not depend on Company; either can
        /// be set without the other.
        /// </summary>
        private string _companytel;
        [Column]
        public string Companytel
        {
            get
            {
                return _companytel;
            }
            set
            {
                if (_companytel != value)
                {
                    NotifyPropertyChanging("Companytel");
                    _companytel = value;
                    NotifyPropertyChanged("Companytel");
                }
            }
        }

        private string _pager;
        [Column]
        public string Pager
        {
            get
            {
                return _pager;
            }
            set
            {
                if (_pager != value)
                {
                    NotifyPropertyChanging("Pager");
                    // Pager follows the same compare, notify, store, notify order as the other
                    // phone fields despite its different spacing.
                    _pager=value;
                    NotifyPropertyChanged("Pager");
                }
            }
        }

        private string _homefax;
        [Column]
        public string Homefax
        {
            get
            {
                return _homefax;
            }
            set
            {
                if (_homefax != value)
                {
                    NotifyPropertyChanging("Homefax");
                    _homefax = value;
                    NotifyPropertyChanged("Homefax");
                }
            }
        }

        /// <summary>
        /// Homefax and Workfax are stored as free text, like the voice numbers.
        /// </summary>
        private string _workfax;
        [Column]
        public string Workfax
        {
            get
            {
                return _workfax;
            }
            set
            {
                if (_workfax != value)
                {
                    NotifyPropertyChanging("Workfax");
                    _workfax = value;
                    NotifyPropertyChanged("Workfax");
                }
            }
        }

        //Email
        private string _personalemail;
        /// <summary>
        /// Email addresses are free text. No setter checks their format, so any string, including
        /// an empty one, is stored as given.
        /// </summary>
        [Column]
        public string Personalemail
        {
            get
            {
                return _personalemail;
            }
            set
            {
                if (_personalemail != value)
                {
                    NotifyPropertyChanging("Personalemail");
                    _personalemail = value;
                    NotifyPropertyChanged("Personalemail");
                }
            }
        }

        private string _workemail;
        [Column]
        public string Workemail
        {
            get
            {
                return _workemail;
            }
            set
            {
                if (_workemail != value)
                {
                    NotifyPropertyChanging("Workemail");
                    _workemail = value;
                    NotifyPropertyChanged("Workemail");
                }
            }
        }

        private string _otheremail;
        [Column]
        public string Otheremail
        {
            get
            {
                return _otheremail;
            }
            set
            {
                if (_otheremail != value)
                {
                    NotifyPropertyChanging("Otheremail");
                    _otheremail = value;
                    NotifyPropertyChanged("Otheremail");
                }
            }
        }

        // Home Addresses
        private string _homeStreet;
        /// <summary>
        /// Each address is split into five independent columns (street, city, county, postcode,
        /// country), so a partly filled address is valid and each part notifies on its own.
        /// </summary>
        [Column]
        public string HomeStreet
        {
            get
            {
                return _homeStreet;
            }
            set
            {
                if (_homeStreet != value)
                {
                    NotifyPropertyChanging("HomeStreet");
                    _homeStreet = value;
                    NotifyPropertyChanged("HomeStreet");
                }
            }
        }

        private string _homeCity;
        [Column]
        public string HomeCity
        {
            get
            {
                return _homeCity;
            }
            set
            {
                if (_homeCity != value)
                {
                    NotifyPropertyChanging("HomeCity");
                    _homeCity = value;
                    NotifyPropertyChanged("HomeCity");
                }
            }
        }

        private string _homeCounty;
        [Column]
        public string HomeCounty
        {
            get
            {
                return _homeCounty;
            }
            set
            {
                if (_homeCounty != value)
                {
                    NotifyPropertyChanging("HomeCounty");
                    _homeCounty = value;
                    NotifyPropertyChanged("HomeCounty");
                }
            }
        }

        private string _homePostcode;
        [Column]
        public string HomePostcode
        {
            get
            {
                return _homePostcode;
            }
            set
            {
                if (_homePostcode != value)
                {
                    NotifyPropertyChanging("HomePostcode");
                    _homePostcode = value;
                    NotifyPropertyChanged("HomePostcode");
                }
            }
        }

        private string _homeCountry;
        [Column]
        public string HomeCountry
        {
            get
            {
                return _homeCountry;
            }
            set
            {
                if (_homeCountry != value)
                {
                    NotifyPropertyChanging("HomeCountry");
                    _homeCountry = value;
                    NotifyPropertyChanged("HomeCountry");
                }
            }
        }

        // work address
        private string _workStreet;
        /// <summary>
        /// The work address uses the same five-column layout as the home address, with no link
        /// between the two sets.
        /// </summary>
        [Column]
        public string WorkStreet
        {
            get
            {
                return _workStreet;
            }
            set
            {
                if (_workStreet != value)
                {
                    NotifyPropertyChanging("WorkStreet");
                    _workStreet = value;
                    NotifyPropertyChanged("WorkStreet");
                }
            }
        }

        private string _workCity;
        [Column]
        public string WorkCity
        {
            get
            {
                return _workCity;
            }
            set
            {
                if (_workCity != value)
                {
                    NotifyPropertyChanging("WorkCity");
                    _workCity = value;
                    NotifyPropertyChanged("WorkCity");
                }
            }
        }

        private string _workCounty;
        [Column]
        public string WorkCounty
        {
            get
            {
                return _workCounty;
            }
            set
            {
                if (_workCounty != value)
                {
                    NotifyPropertyChanging("WorkCounty");
                    _workCounty = value;
                    NotifyPropertyChanged("WorkCounty");
                }
            }
        }

        private string _workPostcode;
        [Column]
        public string WorkPostcode
        {
            get
            {
                return _workPostcode;
            }
            set
            {
                if (_workPostcode != value)
                {
                    NotifyPropertyChanging("WorkPostcode");
                    _workPostcode = value;
                    NotifyPropertyChanged("WorkPostcode");
                }
            }
        }

        private string _workCountry;
        [Column]
        public string WorkCountry
        {
            get
            {
                return _workCountry;
            }
            set
            {
                if (_workCountry != value)
                {
                    NotifyPropertyChanging("WorkCountry");
                    _workCountry = value;
                    NotifyPropertyChanged("WorkCountry");
                }
            }
        }
        //other address
        private string _otherStreet;
        /// <summary>
        /// The other address repeats the same five-part layout as a third, independent set.
        /// </summary>
        [Column]
        public string OtherStreet
        {
            get
            {
                return _otherStreet;
            }
            set
            {
                if (_otherStreet != value)
                {
                    NotifyPropertyChanging("OtherStreet");
                    _otherStreet = value;
                    NotifyPropertyChanged("OtherStreet");
                }
            }
        }

        private string _otherCity;
        [Column]
        public string OtherCity
        {
            get
            {
                return _otherCity;
            }
            set
            {
                if (_otherCity != value)
                {
                    NotifyPropertyChanging("OtherCity");
                    _otherCity = value;
                    NotifyPropertyChanged("OtherCity");
                }
            }
        }

        private string _otherCounty;
        [Column]
        public string OtherCounty
        {
            get
            {
                return _otherCounty;
            }
            set
            {
                if (_otherCounty != value)
                {
                    NotifyPropertyChanging("OtherCounty");
                    _otherCounty = value;
                    NotifyPropertyChanged("OtherCounty");
                }
            }
        }

        private string _otherPostcode;
        [Column]
        public string OtherPostcode
        {
            get
            {
                return _otherPostcode;
            }
            set
            {
                if (_otherPostcode != value)
                {
                    NotifyPropertyChanging("OtherPostcode");
                    _otherPostcode = value;
                    NotifyPropertyChanged("OtherPostcode");
                }
            }
        }

        private string _otherCountry;
        [Column]
        public string OtherCountry
        {
            get
            {
                return _otherCountry;
            }
            set
            {
                if (_otherCountry != value)
                {
                    NotifyPropertyChanging("OtherCountry");
                    _otherCountry = value;
                    NotifyPropertyChanged("OtherCountry");
                }
            }
        }

        // Notes page
        private string _notes;
        /// <summary>
        /// Notes is one string column, so multi-line text is kept as a single value.
        /// </summary>
        [Column]
        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                if (_notes != value)
                {
                    NotifyPropertyChanging("Notes");
                    _notes = value;
                    NotifyPropertyChanged("Notes");
                }
            }
        }

        /// <summary>
        /// DateTime is a value type, so this field is never null and starts at default(DateTime).
        /// Its != compares ticks only and ignores Kind, so a Local and a Utc value with the same
        /// ticks count as equal and raise no events.
        /// </summary>
        private DateTime _birthday;
        [Column(CanBeNull = true)]
        public DateTime Birthday
        {
            get
            {
                return _birthday;
            }
            set
            {
                if (_birthday != value)
                {
                    NotifyPropertyChanging("Birthday");
                    _birthday = value;
                    NotifyPropertyChanged("Birthday");
                }
            }
        }

        /// <summary>
        /// The website is kept as plain text and is never parsed as a URI.
        /// </summary>
        private string _website;
        [Column]
        public string Website
        {
            get
            {
                return _website;
            }
            set
            {
                if (_website != value)
                {
                    NotifyPropertyChanging("Website");
                    _website = value;
                    NotifyPropertyChanged("Website");
                }
            }
        }

        /// <summary>
        /// Anniversary behaves like Birthday: a value type that starts at default(DateTime),
        /// compared by ticks alone.
        /// </summary>
        private DateTime _anniversary;
        [Column(CanBeNull = true)]
        public DateTime Anniversary
        {
            get
            {
                return _anniversary;
            }
            set
            {
                if (_anniversary != value)
                {
                    NotifyPropertyChanging("Anniversary");
                    _anniversary = value;
                    NotifyPropertyChanged("Anniversary");
                }
            }
        }

        /// <summary>
        /// SignificanOther is stored as free text under the property's own spelling, which also
        /// names its column.
        /// </summary>
        private string _significanOther;
        [Column]
        public string SignificanOther
        {
            get
            {
                return _significanOther;
            }
            set
            {
                if (_significanOther != value)
                {
                    NotifyPropertyChanging("SignificanOther");
                    _significanOther = value;
                    NotifyPropertyChanged("SignificanOther");
                }
            }
        }

        /// <summary>
        /// Children is a single string column, so several names share one text value and any
        /// separator is left to the caller.
        /// </summary>
        private string _children;
        [Column]
        public string Children
        {
            get
            {
                return _children;
            }
            set
            {
                if (_children != value)
                {
                    NotifyPropertyChanging("Children");
                    _children = value;
                    NotifyPropertyChanged("Children");
                }
            }
        }

        // page 2:
        private string _officeLocation;
        /// <summary>
        /// OfficeLocation is an independent text column with no link to the work address fields.
        /// </summary>
        [Column]
        public string OfficeLocation
        {
            get
            {
                return _officeLocation;
            }
            set
            {
                if (_officeLocation != value)
                {
                    NotifyPropertyChanging("OfficeLocation");
                    _officeLocation = value;
                    NotifyPropertyChanged("OfficeLocation");
                }
            }
        }

        private string _jobtitle;
        [Column]
        public string Jobtitle
        {
            get
            {
                return _jobtitle;
            }
            set
            {
                if (_jobtitle != value)
                {
                    NotifyPropertyChanging("Jobtitle");
                    _jobtitle = value;
                    NotifyPropertyChanged("Jobtitle");
                }
            }
        }
        // Page 3
        private string _firstnameKey;
        /// <summary>
        /// The key columns are plain stored strings. No code in this class derives them from
        /// FirstName, LastName or Nickname, so they keep their last assigned value when those names
        /// change, and the caller must update them.
        /// </summary>
        [Column]
        public string FirstnameKey
        {
            get
            {
                return _firstnameKey;
            }
            set
            {
                if (_firstnameKey != value)
                {
                    NotifyPropertyChanging("FirstnameKey");
                    _firstnameKey = value;
                    NotifyPropertyChanged("FirstnameKey");
                }
            }
        }

        /// <summary>
        /// Like FirstnameKey, LastnameKey is written only when assigned directly.
        /// </summary>
        private string _lastnameKey;
        [Column]
        public string LastnameKey
        {
            get
            {
                return _lastnameKey;
            }
            set
            {
                if (_lastnameKey != value)
                {
                    NotifyPropertyChanging("LastnameKey");
                    _lastnameKey = value;
                    NotifyPropertyChanged("LastnameKey");
                }
            }
        }
        /// <summary>
        /// Like the other key columns, NicknameKey is written only when assigned directly.
        /// </summary>
        private string _nicknameKey;
        [Column]
        public string NicknameKey
        {
            get
            {
                return _nicknameKey;
            }
            set
            {
                if (_nicknameKey != value)
                {
                    NotifyPropertyChanging("NicknameKey");
                    _nicknameKey = value;
                    NotifyPropertyChanged("NicknameKey");
                }
            }
        }

        /// <summary>
        /// FLNname is a stored string like the keys above. No setter here builds it from the name
        /// fields, so editing a name leaves it unchanged until it is assigned again.
        /// </summary>
        private string _fLNname;
        [Column]
        public string FLNname
        {
            get
            {
                return _fLNname;
            }
            set
            {
                if (_fLNname != value)
                {
                    NotifyPropertyChanging("FLNname");
                    _fLNname = value;
                    NotifyPropertyChanged("FLNname");
                }
            }
        }

        /// <summary>
        /// Like FLNname, LFNname is stored as given and is never computed inside this class.
        /// </summary>
        private string _lFNname;
        [Column]
        public string LFNname
        {
            get
            {
                return _lFNname;
            }
            set
            {
                if (_lFNname != value)
                {
                    NotifyPropertyChanging("LFNname");
                    _lFNname = value;
                    NotifyPropertyChanged("LFNname");
                }
            }
        }

        /// <summary>
        /// Like FLNname, NLFname is stored as given and is never computed inside this class.
        /// </summary>
        private string _nLFname;
        [Column]
        public string NLFname
        {
            get
            {
                return _nLFname;
            }
            set
            {
                if (_nLFname != value)
                {
                    NotifyPropertyChanging("NLFname");
                    _nLFname = value;
                    NotifyPropertyChanged("NLFname");
                }
            }
        }

        /// <summary>
        /// Like FLNname, NFLname is stored as given and is never computed inside this class.
        /// </summary>
        private string _nFLname;
        [Column]
        public string NFLname
        {
            get
            {
                return _nFLname;
            }
            set
            {
                if (_nFLname != value)
                {
                    NotifyPropertyChanging("NFLname");
                    _nFLname = value;
                    NotifyPropertyChanged("NFLname");
                }
            }
        }

        // Page 4  GROUPS 
        private int _categoryId;
        /// <summary>
        /// CategoryId is a plain int column with no mapped association, so any integer is accepted,
        /// and 0 is what a contact holds before a category is assigned. Categories live in
        /// ContactCategoryDataContext, a separate context, so linking them means matching this
        /// value in code rather than following a mapped relation.
        /// </summary>
        [Column]
        public int CategoryId
        {
            get
            {
                return _categoryId;
            }
            set
            {
                if (_categoryId != value)
                {
                    // Moving a contact between categories follows the same order as every other
                    // edit, so the change is tracked and saved on the next SubmitChanges. Because
                    // _version is mapped as the version column, that update fails with a conflict
                    // if the row was changed since it was read.
                    NotifyPropertyChanging("CategoryId");
                    _categoryId = value;
                    NotifyPropertyChanged("CategoryId");
                }
            }
        }

        /// The Version column
        [Column(IsVersion = true)]
        private Binary _version;

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raised after a setter has stored a new value; data-bound UI listens here. Handlers run
        /// synchronously inside the setter, on the thread that assigned the property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        // Used to notify that a property changed
        private void NotifyPropertyChanged(string propertyName)
        {
            // The null check skips raising when nothing is subscribed, because invoking a null
            // delegate throws NullReferenceException.
            if(null!= PropertyChanged)
            {
                // The name passed in must match the property's name exactly, or listeners that
                // refresh by name will miss the change.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region INotifyPropertyChanging Members       
        /// <summary>
        /// A DataContext subscribes here when it starts tracking the object and uses the event to
        /// capture pre-edit state. A contact that no context tracks and no UI binds to simply
        /// raises nothing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
     
        // Used to notify that a property is about to change
        private void NotifyPropertyChanging(string propertyName)
        {
            // The same null guard as NotifyPropertyChanged, so setters on untracked, unbound
            // contacts still work.
            if(null!= PropertyChanging)
            {
                // The name passed in must match the property's name exactly, just like the
                // PropertyChanged path.
                PropertyChanging(this,new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion
    }
    /// <summary>
    /// DataContext class for the Safehouse Contact database.
    /// </summary>
    ///  
    public class SafehouseContactDataContext : DataContext
    {
        /// <summary>
        /// Constructor for SafehouseContactDataContext.
        /// </summary>
        /// <param name="connectionString">Connection string to contact database file.</param>
        public SafehouseContactDataContext(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Represent the Contact table
        /// </summary>
        public Table<SafehouseContact> MyContacts;

    }
}
