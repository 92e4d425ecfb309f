// Stand-in for the phone's IsolatedStorageSettings: application settings kept as a plain XML file in isolated storage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private IsolatedStorageSettings()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                {
                    return;
                }
                using (Stream stream = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                {
                    foreach (XElement setting in XDocument.Load(stream).Root.Elements("Setting"))
                    {
                        values[(string)setting.Attribute("Key")] = FromText((string)setting.Attribute("Type"), (string)setting.Attribute("Value"));
                    }
                }
            }
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get => values[key];
            set => values[key] = value;
        }

        public bool Contains(string key) => values.ContainsKey(key);

        public void Add(string key, object value) => values.Add(key, value);

        public void Save()
        {
            XElement root = new XElement("Settings", values.Select(pair => new XElement("Setting",
                new XAttribute("Key", pair.Key),
                new XAttribute("Type", pair.Value == null ? "Null" : pair.Value.GetType().Name),
                pair.Value == null ? null : new XAttribute("Value", ToText(pair.Value)))));
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(FileName))
            {
                new XDocument(root).Save(stream);
            }
        }

        // Drops the loaded settings, so the next ApplicationSettings reads the file again.
        internal static void Forget()
        {
            applicationSettings = null;
        }

        private static string ToText(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string type, string text)
        {
            switch (type)
            {
                case "String":
                    return text;
                case "Boolean":
                    return bool.Parse(text);
                // Only strings and booleans come back from the file; any other saved type reads as
                // null, unlike the phone, which serializes and restores any data contract type.
                default:
                    return null;
            }
        }
    }
}
