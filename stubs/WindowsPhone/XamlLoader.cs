// Stand-in for Silverlight's XAML runtime: builds a page's tree from its embedded XAML by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// Only these namespaces stand for the default XAML namespace, so a type from
        /// System.Windows.Media or System.Windows.Shapes resolves to null, whereas Silverlight maps
        /// those too.
        /// </summary>
        private static readonly string[] DefaultNamespaces = { "System.Windows.Controls", "System.Windows", "System.Windows.Controls.Primitives" };
        private static readonly Dictionary<XName, Type> types = new Dictionary<XName, Type>();

        private sealed class Context
        {
            public object Component;
            public Dictionary<string, object> Names = new Dictionary<string, object>();
        }

        internal static XDocument Read(Assembly assembly, string path)
        {
            using (var stream = assembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("No XAML resource " + path);
                }
                return XDocument.Load(stream);
            }
        }

        internal static string ClassOf(Assembly assembly, string path)
        {
            return (string)Read(assembly, path).Root.Attribute(X + "Class");
        }

        internal static void Load(object component, Uri uri)
        {
            string locator = uri.OriginalString;
            string path = locator.Substring(locator.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            Context context = new Context { Component = component };
            FrameworkElement element = component as FrameworkElement;
            if (element != null)
            {
                element.NameScope = context.Names;
            }
            Fill(component, Read(component.GetType().Assembly, path).Root, context);
        }

        internal static DependencyObject LoadTemplate(DataTemplate template)
        {
            Context context = new Context { Component = template.Owner };
            FrameworkElement element = Create(template.Content, context) as FrameworkElement;
            if (element != null)
            {
                element.NameScope = context.Names;
            }
            return element;
        }

        private static Type Resolve(XName name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            string ns = name.NamespaceName;
            IEnumerable<string> namespaces = ns == Presentation ? DefaultNamespaces
                : ns.StartsWith("clr-namespace:", StringComparison.Ordinal) ? new[] { ns.Substring("clr-namespace:".Length).Split(';')[0] }
                : new string[0];
            found = (from n in namespaces
                     from assembly in AppDomain.CurrentDomain.GetAssemblies()
                     let type = assembly.GetType(n + "." + name.LocalName)
                     where type != null
                     select type).FirstOrDefault();
            types[name] = found;
            return found;
        }

        private static object Create(XElement element, Context context)
        {
            Type type = Resolve(element.Name);
            if (type == null)
            {
                // An element whose type is not found is dropped with all its children, where
                // Silverlight's parser throws a XamlParseException.
                return null;
            }
            if (type == typeof(DataTemplate))
            {
                return new DataTemplate { Content = element.Elements().FirstOrDefault(), Owner = context.Component };
            }
            object created = Activator.CreateInstance(type);
            Fill(created, element, context);
            return created;
        }

        private static void Fill(object target, XElement element, Context context)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name")
                {
                    context.Names[attribute.Value] = target;
                    Set(target, "Name", attribute.Value, context);
                }
                else if (attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains("."))
                {
                    Set(target, attribute.Name.LocalName, attribute.Value, context);
                }
            }
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains("."))
                {
                    SetPropertyElement(target, child, context);
                }
                else
                {
                    object created = Create(child, context);
                    if (created != null)
                    {
                        AddChild(target, created);
                    }
                }
            }
        }

        private static void Set(object target, string name, string value, Context context)
        {
            EventInfo handler = target.GetType().GetEvent(name);
            if (handler != null)
            {
                MethodInfo method = context.Component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, context.Component, method));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property == null || !property.CanWrite)
            {
                // An unknown or read-only property is skipped silently; Silverlight's parser
                // reports such an attribute as an error.
                return;
            }
            object converted;
            if (value.StartsWith("{StaticResource ", StringComparison.Ordinal))
            {
                converted = FindResource(value.Substring(16).TrimEnd('}').Trim(), context);
            }
            else if (value.StartsWith("{Binding", StringComparison.Ordinal))
            {
                FrameworkElement element = (FrameworkElement)target;
                if (element.Bindings == null)
                {
                    element.Bindings = new Dictionary<string, XamlBinding>();
                }
                element.Bindings[name] = XamlBinding.Parse(value, property, key => FindResource(key, context));
                return;
            }
            else
            {
                converted = Convert(value, property.PropertyType);
            }
            if (converted != null && property.PropertyType.IsInstanceOfType(converted))
            {
                property.SetValue(target, converted);
            }
        }

        private static object Convert(string value, Type type)
        {
            // Only string, object, int, bool, Uri and enum targets are converted; any other type,
            // such as double or Thickness, gives null and the attribute is dropped, whereas
            // Silverlight uses the type's converter.
            if (type == typeof(string) || type == typeof(object))
            {
                return value;
            }
            if (type == typeof(int) || type == typeof(bool))
            {
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Uri))
            {
                return new Uri(value, UriKind.RelativeOrAbsolute);
            }
            object parsed;
            return type.IsEnum && Enum.TryParse(type, value, true, out parsed) ? parsed : null;
        }

        private static object FindResource(string key, Context context)
        {
            // Only the page or template owner and then the application are searched, not the
            // elements in between, which Silverlight searches too.
            FrameworkElement owner = context.Component as FrameworkElement;
            object found = owner == null ? null : owner.Resources[key];
            return found ?? Application.Current.Resources[key];
        }

        /// <summary>
        /// Page.Resources, Page.ApplicationBar, ApplicationBar.MenuItems and the like; an attached
        /// property (ContextMenuService.ContextMenu) goes through its owner's static setter.
        /// </summary>
        private static void SetPropertyElement(object target, XElement element, Context context)
        {
            string[] parts = element.Name.LocalName.Split('.');
            PropertyInfo property = target.GetType().GetProperty(parts[1]);
            foreach (XElement child in element.Elements())
            {
                object created = Create(child, context);
                if (created == null)
                {
                    continue;
                }
                object current = property == null ? null : property.GetValue(target);
                if (current is ResourceDictionary)
                {
                    string key = (string)child.Attribute(X + "Key") ?? (string)child.Attribute(X + "Name");
                    ((ResourceDictionary)current)[key] = created;
                }
                else if (current is IList && !property.CanWrite)
                {
                    ((IList)current).Add(created);
                }
                else if (property != null)
                {
                    property.SetValue(target, created);
                }
                else
                {
                    Type owner = Resolve(XName.Get(parts[0], element.Name.NamespaceName));
                    MethodInfo setter = owner == null ? null : owner.GetMethod("Set" + parts[1], BindingFlags.Static | BindingFlags.Public);
                    if (setter != null)
                    {
                        setter.Invoke(null, new[] { target, created });
                    }
                }
            }
        }

        private static void AddChild(object parent, object child)
        {
            ApplicationBar bar = parent as ApplicationBar;
            if (bar != null)
            {
                (child is ApplicationBarIconButton ? bar.Buttons : bar.MenuItems).Add(child);
                return;
            }
            // The content property is the first of these names the parent has, where Silverlight
            // reads the ContentProperty attribute; a parent with none of them drops the child.
            foreach (string name in new[] { "Children", "Items", "Content", "Child" })
            {
                PropertyInfo property = parent.GetType().GetProperty(name);
                if (property == null)
                {
                    continue;
                }
                IList list = property.GetValue(parent) as IList;
                if (list != null && !property.CanWrite)
                {
                    list.Add(child);
                }
                else
                {
                    property.SetValue(parent, child);
                }
                return;
            }
        }
    }

    /// <summary>
    /// {Binding Path[, Converter={StaticResource k}]}, resolved against the element's DataContext.
    /// </summary>
    internal sealed class XamlBinding
    {
        private string path;
        private IValueConverter converter;
        private PropertyInfo property;

        internal static XamlBinding Parse(string markup, PropertyInfo property, Func<string, object> findResource)
        {
            XamlBinding binding = new XamlBinding { property = property, path = "" };
            string body = markup.Substring("{Binding".Length, markup.Length - "{Binding".Length - 1);
            foreach (string part in body.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()))
            {
                if (part.StartsWith("Converter=", StringComparison.Ordinal))
                {
                    binding.converter = findResource(part.Substring("Converter={StaticResource ".Length).TrimEnd('}').Trim()) as IValueConverter;
                }
                else
                {
                    binding.path = part.StartsWith("Path=", StringComparison.Ordinal) ? part.Substring(5) : part;
                }
            }
            return binding;
        }

        private void Apply(FrameworkElement element)
        {
            // A binding is applied only when a DataContext on or above the element is set; later
            // changes to the source are not followed, whereas a Silverlight binding tracks
            // INotifyPropertyChanged.
            object value = element.DataContext;
            foreach (string step in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                PropertyInfo source = value == null ? null : value.GetType().GetProperty(step);
                value = source == null ? null : source.GetValue(value);
            }
            if (converter != null)
            {
                value = converter.Convert(value, property.PropertyType, null, CultureInfo.CurrentCulture);
            }
            if (property.PropertyType == typeof(string))
            {
                value = System.Convert.ToString(value);
            }
            if (value == null || property.PropertyType.IsInstanceOfType(value))
            {
                property.SetValue(element, value);
            }
        }

        internal static void UpdateTree(DependencyObject element)
        {
            FrameworkElement framework = element as FrameworkElement;
            if (framework != null && framework.Bindings != null)
            {
                foreach (XamlBinding binding in framework.Bindings.Values)
                {
                    binding.Apply(framework);
                }
            }
            foreach (DependencyObject child in element.LogicalChildren)
            {
                UpdateTree(child);
            }
        }
    }
}
