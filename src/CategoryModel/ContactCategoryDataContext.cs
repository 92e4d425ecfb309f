using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Safehouse.ContactModel;
using Microsoft.Phone.Data.Linq;
using Microsoft.Phone.Data.Linq.Mapping;

namespace Safehouse.CategoryModel
{
    /// <summary>
    /// Groups use their own DataContext and database file, so a single query cannot join
    /// MyCategories with MyContacts. Match on CategoryId in memory instead.
    /// </summary>
    public class ContactCategoryDataContext : DataContext
    {
        /// <summary>
        /// Constructor for ContactCategoryDataContext.
        /// </summary>
        /// <param name="connectionString">Connection string to ContactCategory database file.</param>
        public ContactCategoryDataContext(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Represent the Category table
        /// </summary>
        public Table<ContactCategory> MyCategories;

    }
}
