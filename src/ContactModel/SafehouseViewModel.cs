/*
 * Mirrors the category view model for contacts. AllSafehouseContacts is filled from the contact
 * table, each add or delete is applied to that collection and submitted to the database straight
 * away, and one long-lived DataContext keeps loaded contacts tracked so that their edits can be
 * saved later.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Safehouse.ContactModel
{
    public class SafehouseViewModel : INotifyPropertyChanged
    {
        private SafehouseContactDataContext safehouseDB;

        public SafehouseViewModel(string safehouseDBConnectionString)
        {
            // The context is kept for the whole life of the view model, since SaveChangesToDB can
            // only save changes to entities this same context loaded or inserted.
            safehouseDB = new SafehouseContactDataContext(safehouseDBConnectionString);
        }

        private ObservableCollection<SafehouseContact> _allSafehouseContacts;
        public ObservableCollection<SafehouseContact> AllSafehouseContacts
        {
            get
            {
                return _allSafehouseContacts;
            }
            set
            {
                _allSafehouseContacts = value;
                NotifyPropertyChanged("AllSafehouseContacts");
            }
        }

        public void LoadCollectionsFromDatabase()
        {
            var contactsInDB = from contact in safehouseDB.MyContacts
                               select contact;
            // The new collection raises PropertyChanged, so views bound to AllSafehouseContacts
            // rebind to it.
            AllSafehouseContacts = new ObservableCollection<SafehouseContact>(contactsInDB);
        }

        public void SaveChangesToDB()
        {
            // Saves edits made directly on tracked contacts; additions and deletions are already
            // submitted by their own methods.
            safehouseDB.SubmitChanges();
        }

        public void AddSafehouseContact(SafehouseContact newContact)
        {
            // Submitting first means a failed insert throws before the contact is added to the
            // list, and a successful one has its database-generated values when it is added.
            safehouseDB.MyContacts.InsertOnSubmit(newContact);
            safehouseDB.SubmitChanges();
            AllSafehouseContacts.Add(newContact);
        }

        public void DeleteSafehouseContact(SafehouseContact contactForDelete)
        {
            // The list is updated before the database, so a failing SubmitChanges leaves the
            // contact deleted on screen but still stored.
            AllSafehouseContacts.Remove(contactForDelete);
            safehouseDB.MyContacts.DeleteOnSubmit(contactForDelete);
            safehouseDB.SubmitChanges();
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify that a property changed
        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
