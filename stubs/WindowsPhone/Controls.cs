// Stand-in for Silverlight's controls (System.Windows.Controls and its Primitives): they keep their state and raise their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;

        public int TabIndex { get; set; }

        /// <summary>
        /// Always returns true without moving focus; Silverlight returns false when the control
        /// cannot take focus.
        /// </summary>
        public bool Focus()
        {
            return true;
        }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                Adopt(this, value);
            }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Only(content); }
        }

        internal static void Adopt(DependencyObject parent, object child)
        {
            DependencyObject element = child as DependencyObject;
            if (element != null)
            {
                element.LogicalParent = parent;
            }
        }

        internal static IEnumerable<DependencyObject> Only(object child)
        {
            DependencyObject element = child as DependencyObject;
            return element == null ? Enumerable.Empty<DependencyObject>() : new[] { element };
        }
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                content = value;
                ContentControl.Adopt(this, value);
            }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return ContentControl.Only(content); }
        }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void RaiseNavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
            {
                Click(this, new RoutedEventArgs());
            }
        }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class TextBlock : FrameworkElement
    {
        private string text = "";

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; }
        }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        private string text = "";

        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get { return text; }
            set
            {
                string old = text;
                text = value ?? "";
                if (old != text && TextChanged != null)
                {
                    TextChanged(this, new TextChangedEventArgs());
                }
            }
        }
    }

    public class PasswordBox : Control
    {
        private string password = "";

        public event RoutedEventHandler PasswordChanged;

        public string Password
        {
            get { return password; }
            set
            {
                string old = password;
                password = value ?? "";
                if (old != password && PasswordChanged != null)
                {
                    PasswordChanged(this, new RoutedEventArgs());
                }
            }
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly DependencyObject owner;

        internal UIElementCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            item.LogicalParent = owner;
            base.InsertItem(index, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; }

        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Children; }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                child = value;
                ContentControl.Adopt(this, value);
            }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return ContentControl.Only(child); }
        }
    }

    public class ItemCollection : Collection<object>
    {
        private readonly ItemsControl owner;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, object item)
        {
            ContentControl.Adopt(owner, item);
            base.InsertItem(index, item);
            owner.ItemsChanged(false);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.ItemsChanged(false);
        }
    }

    /// <summary>
    /// Items come from ItemsSource, read when it is set (as for a plain IEnumerable), else from Items.
    /// Each is shown through ItemTemplate with the item as its DataContext.
    /// </summary>
    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;
        private List<object> sourceItems;
        private DataTemplate itemTemplate;
        private List<DependencyObject> containers;

        public ItemCollection Items { get; }

        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                // The items are copied once, so later changes to an ObservableCollection given
                // here are not shown, unlike Silverlight, which follows INotifyCollectionChanged
                // and updates the list.
                sourceItems = value == null ? null : value.Cast<object>().ToList();
                ItemsChanged(true);
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set
            {
                itemTemplate = value;
                containers = null;
            }
        }

        internal IList<object> View
        {
            get { return sourceItems ?? (IList<object>)Items; }
        }

        internal List<DependencyObject> Containers
        {
            get
            {
                if (containers == null)
                {
                    containers = View.Select(MakeContainer).ToList();
                }
                return containers;
            }
        }

        private DependencyObject MakeContainer(object item)
        {
            if (sourceItems == null && item is DependencyObject)
            {
                return (DependencyObject)item;
            }
            // The template's content itself, or a TextBlock when there is no template, becomes the
            // container; Silverlight's ListBox would wrap each item in a ListBoxItem.
            FrameworkElement container = itemTemplate == null ? new TextBlock { Text = Convert.ToString(item) } : itemTemplate.LoadContent() as FrameworkElement;
            container.LogicalParent = this;
            container.DataContext = item;
            return container;
        }

        internal virtual void ItemsChanged(bool sourceReplaced)
        {
            containers = null;
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return Containers; }
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; }

        public IList RemovedItems { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : Selector
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;
        private object selectedItem;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { Select(value); }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set { Select(View.IndexOf(value)); }
        }

        internal void Select(int index)
        {
            object old = selectedItem;
            selectedIndex = index >= 0 && index < View.Count ? index : -1;
            selectedItem = selectedIndex < 0 ? null : View[selectedIndex];
            if (!Equals(old, selectedItem) && SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedEventArgs(old == null ? new object[0] : new[] { old }, selectedItem == null ? new object[0] : new[] { selectedItem }));
            }
        }

        /// <summary>
        /// A list that always shows a choice (ListPicker, Pivot) takes its first item when it has none.
        /// </summary>
        internal virtual bool AlwaysSelects
        {
            get { return false; }
        }

        internal override void ItemsChanged(bool sourceReplaced)
        {
            base.ItemsChanged(sourceReplaced);
            if (sourceReplaced)
            {
                Select(AlwaysSelects ? 0 : -1);
            }
            else if (selectedItem == null ? AlwaysSelects : !View.Contains(selectedItem))
            {
                Select(AlwaysSelects ? 0 : -1);
            }
            else if (selectedItem != null)
            {
                selectedIndex = View.IndexOf(selectedItem);
            }
        }
    }

    public class Popup : FrameworkElement
    {
        private UIElement child;

        /// <summary>
        /// IsOpen only stores a flag; Silverlight's Popup also raises Opened and Closed when it
        /// changes, and this stub has neither event.
        /// </summary>
        public bool IsOpen { get; set; }

        public UIElement Child
        {
            get { return child; }
            set
            {
                child = value;
                ContentControl.Adopt(this, value);
            }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren
        {
            get { return ContentControl.Only(child); }
        }
    }
}
