// Stand-in for Microsoft.Phone (pages, frame, application bar, lifetime, licence), the phone toolkit's controls, Pivot and Coding4Fun's AboutPrompt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar { get; set; }

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }

        internal void RaiseBackKeyPress(CancelEventArgs e)
        {
            OnBackKeyPress(e);
        }
    }

    /// <summary>
    /// Creates the page whose XAML names the navigated x:Class, a new one per forward navigation, and
    /// keeps the back stack. Navigation runs through the dispatcher, after the caller returns.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        internal readonly Stack<PhoneApplicationPage> BackStack = new Stack<PhoneApplicationPage>();
        internal bool Closed;
        private readonly NavigationService service;

        public PhoneApplicationFrame()
        {
            service = new NavigationService(this);
        }

        internal PhoneApplicationPage Page
        {
            get { return Content as PhoneApplicationPage; }
        }

        internal void NavigateNow(Uri uri)
        {
            string[] parts = uri.OriginalString.Split(new[] { '?' }, 2);
            Assembly assembly = Application.Current.GetType().Assembly;
            string className = XamlLoader.ClassOf(assembly, parts[0].TrimStart('/'));
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(className));
            page.NavigationService = service;
            page.NavigationContext = new NavigationContext(parts.Length > 1 ? parts[1] : "");
            if (Page != null)
            {
                // Only the new page hears of the navigation here; the phone also calls
                // OnNavigatedFrom on the page being left.
                BackStack.Push(Page);
            }
            Content = page;
            Console.WriteLine("Navigated to " + uri.OriginalString);
            page.RaiseNavigatedTo(new NavigationEventArgs(uri));
        }

        internal void GoBackNow()
        {
            Content = BackStack.Pop();
            Console.WriteLine("Navigated back to " + Page.GetType().Name);
            // The page gets a null Uri on going back, whereas the phone passes the URI of the page
            // it returns to.
            Page.RaiseNavigatedTo(new NavigationEventArgs(null));
        }

        /// <summary>
        /// The Back key: the page may cancel it; else the frame goes back, or from the first page closes the app.
        /// </summary>
        internal void BackKey()
        {
            CancelEventArgs e = new CancelEventArgs();
            Page.RaiseBackKeyPress(e);
            if (e.Cancel)
            {
                return;
            }
            if (BackStack.Count > 0)
            {
                service.GoBack();
            }
            else
            {
                // The app is only marked closed here; on the phone, Back from the first page ends
                // the app.
                Closed = true;
            }
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Pivot : Selector
    {
        public object Title { get; set; }

        internal override bool AlwaysSelects
        {
            get { return true; }
        }
    }

    public class ListPicker : Selector
    {
        internal bool IsOpen;

        public object Header { get; set; }

        public DataTemplate FullModeItemTemplate { get; set; }

        internal override bool AlwaysSelects
        {
            get { return true; }
        }

        public void Open()
        {
            // Open only raises a flag; the toolkit's ListPicker shows its full-mode list, which
            // never happens here.
            IsOpen = true;
        }
    }

    public class DateTimeValueChangedEventArgs : EventArgs
    {
        public DateTimeValueChangedEventArgs(DateTime? oldDateTime, DateTime? newDateTime)
        {
            OldDateTime = oldDateTime;
            NewDateTime = newDateTime;
        }

        public DateTime? OldDateTime { get; }

        public DateTime? NewDateTime { get; }
    }

    public class DatePicker : Control
    {
        private DateTime? value;

        public event EventHandler<DateTimeValueChangedEventArgs> ValueChanged;

        public DateTime? Value
        {
            get { return value; }
            set
            {
                DateTime? old = this.value;
                this.value = value;
                if (old != value && ValueChanged != null)
                {
                    ValueChanged(this, new DateTimeValueChangedEventArgs(old, value));
                }
            }
        }
    }

    public class MenuItem : Control
    {
        public object Header { get; set; }

        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
            {
                Click(this, new RoutedEventArgs());
            }
        }
    }

    public class ContextMenu : ItemsControl
    {
    }

    public static class ContextMenuService
    {
        private static readonly ConditionalWeakTable<DependencyObject, ContextMenu> menus = new ConditionalWeakTable<DependencyObject, ContextMenu>();

        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            ContextMenu menu;
            return menus.TryGetValue(element, out menu) ? menu : null;
        }

        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            value.LogicalParent = element;
            menus.AddOrUpdate(element, value);
        }
    }
}

namespace Microsoft.Phone.Controls.Primitives
{
    public interface ILoopingSelectorDataSource
    {
        object GetNext(object relativeTo);

        object GetPrevious(object relativeTo);

        object SelectedItem { get; set; }

        event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }

        bool IsMenuEnabled { get; set; }

        IList Buttons { get; }

        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; } = true;

        public bool IsMenuEnabled { get; set; } = true;

        public IList Buttons { get; } = new List<object>();

        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public bool IsEnabled { get; set; } = true;

        public event EventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raises the app's lifetime events; the settings are saved on leaving and on closing, as the phone does.
    /// </summary>
    public class PhoneApplicationService
    {
        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            if (Launching != null)
            {
                Launching(this, new LaunchingEventArgs());
            }
        }

        internal void RaiseActivated()
        {
            if (Activated != null)
            {
                Activated(this, new ActivatedEventArgs());
            }
        }

        internal void RaiseDeactivated()
        {
            if (Deactivated != null)
            {
                Deactivated(this, new DeactivatedEventArgs());
            }
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
            {
                Closing(this, new ClosingEventArgs());
            }
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// The marketplace licence: always a trial (unpaid). Only a test's own call sets Paid.
    /// </summary>
    public sealed class LicenseInformation
    {
        internal static bool Paid;

        public bool IsTrial()
        {
            return !Paid;
        }
    }
}

namespace Coding4Fun.Phone.Controls
{
    public class AboutPrompt
    {
        internal static AboutPrompt Open;

        public string Title { get; set; }

        public string VersionNumber { get; set; }

        public string Footer { get; set; }

        public object Body { get; set; }

        public void Show()
        {
            // Show only prints the prompt and keeps it in Open, whereas the real AboutPrompt shows
            // a popup over the page.
            Console.WriteLine("AboutPrompt " + Title + " " + VersionNumber + "\n" + Footer);
            Open = this;
        }
    }
}
