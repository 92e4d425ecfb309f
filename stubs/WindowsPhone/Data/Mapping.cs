// Stand-in for the phone's LINQ to SQL mapping (System.Data.Linq.Mapping): the Table and Column attributes, AutoSync, and the internal map DataContext uses to turn rows into XML and back.
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace System.Data.Linq.Mapping
{
    public enum AutoSync
    {
        Default,
        Always,
        Never,
        OnInsert,
        OnUpdate
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class TableAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ColumnAttribute : Attribute
    {
        public ColumnAttribute()
        {
            CanBeNull = true;
        }

        public bool IsPrimaryKey { get; set; }

        public bool IsDbGenerated { get; set; }

        /// <summary>
        /// DbType is read by nothing here, so no column type, size or NOT NULL rule from it is
        /// enforced, unlike LINQ to SQL over SQL Server Compact.
        /// </summary>
        public string DbType { get; set; }

        public bool CanBeNull { get; set; }

        public AutoSync AutoSync { get; set; }

        public bool IsVersion { get; set; }

        public string Name { get; set; }
    }

    // How one [Table] class maps to its columns, and how rows convert to and from XML.
    internal sealed class EntityMap
    {
        internal readonly string Name;
        internal readonly List<ColumnMap> Columns = new List<ColumnMap>();
        internal readonly ColumnMap Key;
        internal readonly ColumnMap Version;

        internal EntityMap(Type type)
        {
            TableAttribute table = type.GetCustomAttribute<TableAttribute>();
            if (table == null)
            {
                throw new InvalidOperationException("Type '" + type.Name + "' is not mapped as a table.");
            }
            Name = table.Name ?? type.Name;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MemberInfo member in type.GetProperties(flags).Cast<MemberInfo>().Concat(type.GetFields(flags)))
            {
                ColumnAttribute column = member.GetCustomAttribute<ColumnAttribute>();
                if (column != null)
                {
                    Columns.Add(new ColumnMap(member, column));
                }
            }
            // Only the first primary-key column is used, unlike LINQ to SQL, which allows a key of
            // several columns.
            Key = Columns.FirstOrDefault(c => c.Attribute.IsPrimaryKey);
            Version = Columns.FirstOrDefault(c => c.Attribute.IsVersion);
        }

        internal int ReadKey(XElement row)
        {
            XElement cell = row.Elements("Column").FirstOrDefault(c => (string)c.Attribute("Name") == Key.Name);
            return cell == null || (bool?)cell.Attribute("Null") == true ? 0 : int.Parse(cell.Value, CultureInfo.InvariantCulture);
        }

        internal void Read(object entity, XElement row)
        {
            foreach (XElement cell in row.Elements("Column"))
            {
                ColumnMap column = Columns.FirstOrDefault(c => c.Name == (string)cell.Attribute("Name"));
                if (column != null && (bool?)cell.Attribute("Null") != true)
                {
                    column.Set(entity, FromText(cell.Value, column.Type));
                }
            }
        }

        // Renews the version column, then gives the row's XML; a generated key is written as 'key'.
        internal XElement Write(object entity, object key)
        {
            if (Version != null)
            {
                // The version is renewed with random bytes but never compared, so no
                // ChangeConflictException is thrown on submit, as LINQ to SQL does when a row
                // changed since it was read.
                byte[] bytes = RandomNumberGenerator.GetBytes(8);
                Version.Set(entity, Version.Type == typeof(byte[]) ? bytes : new Binary(bytes));
            }
            XElement row = new XElement("Row");
            foreach (ColumnMap column in Columns)
            {
                object value = key != null && column == Key ? key : column.Get(entity);
                XElement cell = new XElement("Column", new XAttribute("Name", column.Name));
                cell.Add(value == null ? new XAttribute("Null", "true") : ToText(value));
                row.Add(cell);
            }
            return row;
        }

        private static string ToText(object value)
        {
            if (value is byte[] bytes)
            {
                return Convert.ToBase64String(bytes);
            }
            if (value is Binary binary)
            {
                return Convert.ToBase64String(binary.ToArray());
            }
            if (value is DateTime time)
            {
                return time.ToString("o", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(text);
            }
            if (type == typeof(Binary))
            {
                return new Binary(Convert.FromBase64String(text));
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    internal sealed class ColumnMap
    {
        internal readonly string Name;
        internal readonly ColumnAttribute Attribute;
        internal readonly Type Type;
        private readonly PropertyInfo property;
        private readonly FieldInfo field;

        internal ColumnMap(MemberInfo member, ColumnAttribute attribute)
        {
            Name = attribute.Name ?? member.Name;
            Attribute = attribute;
            property = member as PropertyInfo;
            field = member as FieldInfo;
            Type = property != null ? property.PropertyType : field.FieldType;
        }

        internal object Get(object entity) => property != null ? property.GetValue(entity) : field.GetValue(entity);

        // A property is set through its setter, so a setter that raises change events does so here.
        internal void Set(object entity, object value)
        {
            if (property != null)
            {
                property.SetValue(entity, value);
            }
            else
            {
                field.SetValue(entity, value);
            }
        }
    }
}
