// Stand-in for Silverlight's System.Windows core: application, elements, resources, templates and the message box.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyObject
    {
        internal DependencyObject LogicalParent;

        internal virtual IEnumerable<DependencyObject> LogicalChildren
        {
            get { yield break; }
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool hasDataContext;
        internal Dictionary<string, object> NameScope;
        internal Dictionary<string, XamlBinding> Bindings;

        public string Name { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public object DataContext
        {
            get
            {
                if (hasDataContext)
                {
                    return dataContext;
                }
                FrameworkElement parent = LogicalParent as FrameworkElement;
                return parent == null ? null : parent.DataContext;
            }
            set
            {
                dataContext = value;
                hasDataContext = true;
                XamlBinding.UpdateTree(this);
            }
        }

        public object FindName(string name)
        {
            for (DependencyObject element = this; element != null; element = element.LogicalParent)
            {
                FrameworkElement fe = element as FrameworkElement;
                if (fe != null && fe.NameScope != null)
                {
                    object found;
                    return fe.NameScope.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }
    }

    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> entries = new Dictionary<object, object>();

        public object this[object key]
        {
            get
            {
                object value;
                return entries.TryGetValue(key, out value) ? value : null;
            }
            set { entries[key] = value; }
        }
    }

    /// <summary>
    /// Keeps its XAML; LoadContent builds it anew with the events wired to the page that owns it.
    /// </summary>
    public class DataTemplate
    {
        internal System.Xml.Linq.XElement Content;
        internal object Owner;

        public DependencyObject LoadContent()
        {
            return Content == null ? null : XamlLoader.LoadTemplate(this);
        }
    }

    public class Application
    {
        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public UIElement RootVisual { get; set; }

        public Application()
        {
            Current = this;
            // The theme is fixed as dark here; on the phone this resource is Visible with the dark
            // theme and Collapsed with the light one.
            Resources["PhoneDarkThemeVisibility"] = Visibility.Visible;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public static class MessageBox
    {
        internal static readonly Queue<MessageBoxResult> Answers = new Queue<MessageBoxResult>();

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // No dialog waits for the user, unlike Silverlight: the answer is the next queued one,
            // or OK when the queue is empty, and an OK-only box still uses up a queued answer but
            // gives OK.
            MessageBoxResult answer = Answers.Count > 0 ? Answers.Dequeue() : MessageBoxResult.OK;
            if (button == MessageBoxButton.OK)
            {
                answer = MessageBoxResult.OK;
            }
            Console.WriteLine("MessageBox [" + caption + "] " + messageBoxText + " -> " + answer);
            return answer;
        }
    }
}
