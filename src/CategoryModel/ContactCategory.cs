/*
 * LINQ to SQL entity for one row of the category table. It holds a database-assigned identity key,
 * a name and a version column used for change checks. Each setter raises PropertyChanging before a
 * real change and PropertyChanged after it, so the owning DataContext and bound views can track
 * edits.
 */
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Safehouse.CategoryModel
{
    /// <summary>
    /// Category Table object representing an entry in the category table
    /// </summary>
    [Table]
    public class ContactCategory : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private int _id;
        /// <summary>
        /// The database generates the identity. AutoSync.OnInsert copies it back into the entity
        /// when SubmitChanges inserts the row, so Id is 0 before insertion and the real key
        /// afterwards.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Assigning the current value raises no events, so the DataContext does not treat
                // the row as changed.
                if (_id != value)
                {
                    NotifyPropertyChanging("Id");
                    _id = value;
                    NotifyPropertyChanged("Id");
                }
            }
        }

        private string _name;
        [Column]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    // PropertyChanging is raised before the field changes so that LINQ to SQL can
                    // record the original value for its change tracking and update.
                    NotifyPropertyChanging("Name");
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        /// The Version column
        [Column(IsVersion = true)]
        private Binary _version;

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

        #region INotifyPropertyChanging Members
        public event PropertyChangingEventHandler PropertyChanging;

        // Used to notify that a property is about to change
        private void NotifyPropertyChanging(string propertyName)
        {
            if (null != PropertyChanging)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion
    }
}
