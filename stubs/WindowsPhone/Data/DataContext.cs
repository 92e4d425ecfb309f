// Stand-in for the phone's LINQ to SQL (System.Data.Linq over SQL Server Compact): Binary, DataContext and Table<T>, kept as one XML file per database in isolated storage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace System.Data.Linq
{
    public sealed class Binary
    {
        private readonly byte[] bytes;

        public Binary(byte[] value)
        {
            bytes = (byte[])value.Clone();
        }

        public byte[] ToArray() => (byte[])bytes.Clone();
    }

    public class DataContext : IDisposable
    {
        private readonly string fileName;
        private readonly List<ITableData> tables = new List<ITableData>();

        public DataContext(string connectionString)
        {
            const string prefix = "isostore:/";
            int start = connectionString.IndexOf(prefix, StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                // Any data source outside isolated storage is refused here, unlike the phone,
                // which also opens read-only databases given as appdata:/.
                throw new ArgumentException("Only 'isostore:/' data sources are supported.", "connectionString");
            }
            fileName = connectionString.Substring(start + prefix.Length).Split(';')[0].Trim();
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    object table = Activator.CreateInstance(field.FieldType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null);
                    field.SetValue(this, table);
                    tables.Add((ITableData)table);
                }
            }
        }

        public bool DatabaseExists()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(fileName);
            }
        }

        public void CreateDatabase()
        {
            if (DatabaseExists())
            {
                throw new InvalidOperationException("Database '" + fileName + "' already exists.");
            }
            Write(new XElement("Database"));
        }

        public void SubmitChanges()
        {
            XElement database = Read() ?? new XElement("Database");
            foreach (ITableData table in tables)
            {
                table.Submit(database);
            }
            Write(database);
        }

        /// <summary>
        /// Does nothing in this stub, so the context stays usable afterwards, unlike LINQ to SQL,
        /// which throws ObjectDisposedException when a disposed context is used.
        /// </summary>
        public void Dispose()
        {
        }

        // The root element of the database file, or null when there is no file.
        internal XElement Read()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(fileName))
                {
                    return null;
                }
                using (Stream stream = store.OpenFile(fileName, FileMode.Open, FileAccess.Read))
                {
                    // Whitespace is kept so that string values round-trip; layout whitespace outside values is dropped.
                    XElement root = XDocument.Load(stream, LoadOptions.PreserveWhitespace).Root;
                    root.DescendantNodes().OfType<XText>().Where(t => t.Parent.Name != "Column").ToList().ForEach(t => t.Remove());
                    return root;
                }
            }
        }

        private void Write(XElement database)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize };
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(fileName))
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                new XDocument(database).Save(writer);
            }
        }
    }

    internal interface ITableData
    {
        void Submit(XElement database);
    }

    public sealed class Table<T> : IQueryable<T>, ITableData where T : class
    {
        private readonly DataContext context;
        private readonly EntityMap map = new EntityMap(typeof(T));
        private readonly IQueryable<T> query;
        private readonly Dictionary<T, XElement> stored = new Dictionary<T, XElement>(ReferenceEqualityComparer.Instance);
        private readonly List<T> inserts = new List<T>();
        private readonly HashSet<T> deletes = new HashSet<T>(ReferenceEqualityComparer.Instance);
        private readonly HashSet<T> changed = new HashSet<T>(ReferenceEqualityComparer.Instance);
        private List<T> rows;

        internal Table(DataContext context)
        {
            this.context = context;
            // Queries run as LINQ to Objects over the loaded rows, so any expression works here,
            // while LINQ to SQL throws NotSupportedException for members or calls it cannot
            // translate to SQL.
            query = Snapshot().AsQueryable();
        }

        public Type ElementType => typeof(T);

        public Expression Expression => query.Expression;

        public IQueryProvider Provider => query.Provider;

        public IEnumerator<T> GetEnumerator() => query.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void InsertOnSubmit(T entity)
        {
            ArgumentNullException.ThrowIfNull(entity);
            deletes.Remove(entity);
            if (!stored.ContainsKey(entity) && !inserts.Any(e => ReferenceEquals(e, entity)))
            {
                Attach(entity);
                inserts.Add(entity);
            }
        }

        public void DeleteOnSubmit(T entity)
        {
            ArgumentNullException.ThrowIfNull(entity);
            if (inserts.RemoveAll(e => ReferenceEquals(e, entity)) > 0)
            {
                Detach(entity);
            }
            else
            {
                // An entity the table never loaded or inserted is recorded here and then skipped
                // at submit, unlike LINQ to SQL, which throws InvalidOperationException for an
                // entity that is not attached.
                deletes.Add(entity);
            }
        }

        // Each enumeration sees the committed rows as they are at that moment.
        private IEnumerable<T> Snapshot()
        {
            foreach (T entity in Load(null).ToArray())
            {
                yield return entity;
            }
        }

        private List<T> Load(XElement database)
        {
            if (rows == null)
            {
                rows = new List<T>();
                XElement table = (database ?? context.Read())?.Elements("Table").FirstOrDefault(t => (string)t.Attribute("Name") == map.Name);
                foreach (XElement row in table == null ? Enumerable.Empty<XElement>() : table.Elements("Row"))
                {
                    T entity = (T)Activator.CreateInstance(typeof(T), true);
                    map.Read(entity, row);
                    Attach(entity);
                    stored[entity] = row;
                    rows.Add(entity);
                }
            }
            return rows;
        }

        private void Attach(T entity)
        {
            if (entity is INotifyPropertyChanging notifying)
            {
                // Only entities that raise PropertyChanging are tracked, so edits to any other
                // entity are never saved, unlike LINQ to SQL, which also finds such changes by
                // comparing with the original values.
                notifying.PropertyChanging += OnPropertyChanging;
            }
        }

        private void Detach(T entity)
        {
            if (entity is INotifyPropertyChanging notifying)
            {
                notifying.PropertyChanging -= OnPropertyChanging;
            }
        }

        private void OnPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            changed.Add((T)sender);
        }

        void ITableData.Submit(XElement database)
        {
            Load(database);
            bool generated = map.Key != null && map.Key.Attribute.IsDbGenerated;
            int next = generated ? rows.Select(r => map.ReadKey(stored[r])).DefaultIfEmpty(0).Max() + 1 : 0;
            foreach (T entity in inserts)
            {
                if (generated && map.Key.Attribute.AutoSync != AutoSync.Never)
                {
                    map.Key.Set(entity, next);
                }
                stored[entity] = map.Write(entity, generated ? (object)next++ : null);
            }
            foreach (T entity in deletes)
            {
                if (rows.RemoveAll(r => ReferenceEquals(r, entity)) > 0)
                {
                    stored.Remove(entity);
                    Detach(entity);
                }
            }
            foreach (T entity in rows.Where(r => changed.Contains(r)))
            {
                stored[entity] = map.Write(entity, null);
            }
            rows.AddRange(inserts);
            inserts.Clear();
            deletes.Clear();
            changed.Clear();
            XElement table = new XElement("Table", new XAttribute("Name", map.Name), rows.Select(r => stored[r]));
            XElement old = database.Elements("Table").FirstOrDefault(t => (string)t.Attribute("Name") == map.Name);
            if (old != null)
            {
                old.ReplaceWith(table);
            }
            else
            {
                database.Add(table);
            }
        }
    }
}
