/*
 * Keeps the in-memory category list in step with the category database.
 * LoadCollectionsFromDatabase fills AllContactCategories with one query. Adding and deleting apply
 * each change to both the collection and the DataContext and submit at once. One DataContext lives
 * as long as the view model, so loaded entities stay tracked and later edits to them are saved by
 * SaveChangesToDB.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Safehouse.CategoryModel
{
    public class ContactCategoryViewModel : INotifyPropertyChanged
    {
        private ContactCategoryDataContext categoryDB;

        public ContactCategoryViewModel(string categoryDBConnectionString)
        {
            // This single context tracks every entity loaded or added through the view model;
            // another context would not see their changes.
            categoryDB = new ContactCategoryDataContext(categoryDBConnectionString);
        }

        private ObservableCollection<ContactCategory> _allContactCategories;
        public ObservableCollection<ContactCategory> AllContactCategories
        {
            get
            {
                return _allContactCategories;
            }
            set
            {
                _allContactCategories = value;
                NotifyPropertyChanged("AllContactCategories");
            }
        }

        public void LoadCollectionsFromDatabase()
        {
            var categoriesInDB = from category in categoryDB.MyCategories
                                 select category;
            // Replacing the collection raises PropertyChanged so that bindings switch to the new
            // list; code still holding the old collection does not see later additions.
            AllContactCategories = new ObservableCollection<ContactCategory>(categoriesInDB);
        }

        public void SaveChangesToDB()
        {
            // Submits pending edits on tracked entities, such as a changed Name, that were made
            // outside Add and Delete.
            categoryDB.SubmitChanges();
        }

        public void AddContactCategory(ContactCategory newCategory)
        {
            // The insert is submitted before the entity joins the collection, so observers see it
            // with its database Id. If SubmitChanges throws, the collection is left unchanged.
            categoryDB.MyCategories.InsertOnSubmit(newCategory);
            categoryDB.SubmitChanges();
            AllContactCategories.Add(newCategory);
        }

        public void DeleteContactCategory(ContactCategory categoryForDelete)
        {
            // The entity leaves the collection before the delete is submitted, so if SubmitChanges
            // throws, the row is still in the database but missing from the list until the next
            // load.
            AllContactCategories.Remove(categoryForDelete);
            categoryDB.MyCategories.DeleteOnSubmit(categoryForDelete);
            categoryDB.SubmitChanges();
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
