// Stand-in for the phone's shell: starts the app as the phone does, takes the user's commands and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;
using Microsoft.Live;
using Microsoft.Live.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace PhoneHost
{
    public sealed class Phone
    {
        private PhoneApplicationService service;

        public PhoneApplicationFrame Frame { get; private set; }

        public PhoneApplicationPage Page
        {
            get { return Frame.Page; }
        }

        /// <summary>
        /// Starts the app; a fresh phone first empties the isolated store and the SkyDrive folder.
        /// </summary>
        public static Phone Start(TextWriter output, bool fresh)
        {
            Console.SetOut(output);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
            if (fresh)
            {
                IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
                foreach (string file in store.GetFileNames("*"))
                {
                    store.DeleteFile(file);
                }
                string skyDrive = LiveConnectClient.Root();
                if (Directory.Exists(skyDrive))
                {
                    Directory.Delete(skyDrive, true);
                }
                MessageBox.Answers.Clear();
            }
            Phone phone = new Phone();
            phone.Launch();
            return phone;
        }

        private void Launch()
        {
            IsolatedStorageSettings.Forget();
            Dispatcher.Clear();
            AboutPrompt.Open = null;
            PhotoChooserTask.NextPhoto = null;
            Assembly app = Assembly.Load("Safehouse");
            string startPage;
            using (Stream manifest = app.GetManifestResourceStream("WMAppManifest.xml"))
            {
                startPage = (string)XDocument.Load(manifest).Descendants("DefaultTask").First().Attribute("NavigationPage");
            }
            Application application = (Application)Activator.CreateInstance(app.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
            Frame = (PhoneApplicationFrame)application.RootVisual;
            service = application.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().First();
            service.RaiseLaunching();
            Frame.NavigateNow(new Uri("/" + startPage, UriKind.Relative));
            Dispatcher.RunAll();
        }

        public void Run(string line)
        {
            Console.WriteLine("> " + line);
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            string command = words[0];
            string name = words.Length > 1 ? words[1] : "";
            string rest = words.Length > 2 ? words[2] : "";
            if (Frame.Closed && command != "restart")
            {
                Console.WriteLine("The app is closed.");
                return;
            }
            switch (command)
            {
                case "show":
                    Console.Write(Show());
                    break;
                case "type":
                    TypeText(name, rest);
                    break;
                case "tap":
                    Tap(line.Trim().Substring(4));
                    break;
                case "pick":
                    Selector selector = (Selector)Find(name);
                    if (!selector.IsEnabled)
                    {
                        break;
                    }
                    selector.SelectedIndex = int.Parse(rest);
                    if (selector is ListPicker)
                    {
                        ((ListPicker)selector).IsOpen = false;
                    }
                    break;
                case "date":
                    DatePicker datePicker = (DatePicker)Find(name);
                    if (datePicker.IsEnabled)
                    {
                        datePicker.Value = DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }
                    break;
                case "pivot":
                    Visible(Page).OfType<Pivot>().First().SelectedIndex = int.Parse(name);
                    break;
                case "item":
                    Item(int.Parse(name), rest);
                    break;
                case "back":
                    Back();
                    break;
                case "answer":
                    MessageBox.Answers.Enqueue(name == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel);
                    break;
                case "photo":
                    PhotoChooserTask.NextPhoto = line.Trim().Substring(6);
                    break;
                case "deactivate":
                    // Deactivation only raises Deactivated here; a real phone also navigates away
                    // from the current page and calls its OnNavigatedFrom, which this host skips.
                    service.RaiseDeactivated();
                    Console.WriteLine("The app is in the background.");
                    break;
                case "activate":
                    service.RaiseActivated();
                    // Reactivation calls the current page's OnNavigatedTo with null arguments,
                    // whereas the phone passes real navigation event arguments.
                    Page.RaiseNavigatedTo(null);
                    break;
                case "restart":
                    if (!Frame.Closed)
                    {
                        service.RaiseClosing();
                    }
                    Launch();
                    break;
                default:
                    Console.WriteLine("Commands: show, type NAME TEXT, tap NAME, pick NAME INDEX, date NAME YYYY-MM-DD, pivot INDEX, item INDEX [MENU], back, answer ok|cancel, photo PATH, deactivate, activate, restart");
                    break;
            }
            Dispatcher.RunAll();
        }

        private void Back()
        {
            if (AboutPrompt.Open != null)
            {
                AboutPrompt.Open = null;
                return;
            }
            Frame.BackKey();
            Dispatcher.RunAll();
            if (Frame.Closed)
            {
                service.RaiseClosing();
                Console.WriteLine("The app is closed.");
            }
        }

        /// <summary>
        /// The root the user can touch: the open prompt, else an open popup, else the page.
        /// </summary>
        private DependencyObject Screen()
        {
            if (AboutPrompt.Open != null)
            {
                return (DependencyObject)AboutPrompt.Open.Body;
            }
            return Visible(Page).OfType<Popup>().FirstOrDefault(p => p.IsOpen) ?? (DependencyObject)Page;
        }

        private object Find(string name)
        {
            object found = Visible(Screen()).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name);
            if (found == null)
            {
                throw new InvalidOperationException(name + " is not on screen.");
            }
            return found;
        }

        private void TypeText(string name, string text)
        {
            object element = Find(name);
            if (element is PasswordBox)
            {
                ((PasswordBox)element).Password = text;
            }
            else
            {
                ((TextBox)element).Text = text;
            }
        }

        private void Tap(string name)
        {
            FrameworkElement element = Visible(Screen()).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name);
            if (element is SignInButton)
            {
                ((SignInButton)element).Tap();
                return;
            }
            Button button = element as Button;
            if (button != null)
            {
                if (button.IsEnabled)
                {
                    button.OnClick();
                }
                return;
            }
            IApplicationBar bar = AboutPrompt.Open == null ? Page.ApplicationBar : null;
            ApplicationBarMenuItem item = bar == null || !bar.IsVisible ? null
                : bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.IsMenuEnabled ? bar.MenuItems.Cast<ApplicationBarMenuItem>() : new ApplicationBarMenuItem[0])
                    .FirstOrDefault(i => i.Text == name);
            if (item == null)
            {
                throw new InvalidOperationException(name + " is not on screen.");
            }
            if (item.IsEnabled)
            {
                item.OnClick();
            }
        }

        /// <summary>
        /// Taps an item of the list on screen, or the entry of its context menu.
        /// </summary>
        private void Item(int index, string menu)
        {
            ItemsControl list = Visible(Screen()).OfType<ItemsControl>().First(l => l is ListBox);
            DependencyObject container = list.Containers[index];
            if (menu == "")
            {
                Visible(container).OfType<Button>().First().OnClick();
                return;
            }
            ContextMenu contextMenu = Visible(container).Select(ContextMenuService.GetContextMenu).First(m => m != null);
            contextMenu.Items.OfType<MenuItem>().First(m => Convert.ToString(m.Header) == menu).OnClick();
        }

        /// <summary>
        /// The elements shown under root, in order: collapsed ones, closed popups and pivot items
        /// other than the selected one are left out.
        /// </summary>
        private static IEnumerable<DependencyObject> Visible(DependencyObject root)
        {
            UIElement element = root as UIElement;
            if (element != null && element.Visibility != Visibility.Visible)
            {
                yield break;
            }
            if (root is Popup && !((Popup)root).IsOpen)
            {
                yield break;
            }
            yield return root;
            IEnumerable<DependencyObject> children = root is Pivot ? Selected((Pivot)root) : root.LogicalChildren;
            if (root is ListPicker)
            {
                yield break;
            }
            foreach (DependencyObject child in children.ToList())
            {
                foreach (DependencyObject shown in Visible(child))
                {
                    yield return shown;
                }
            }
        }

        private static IEnumerable<DependencyObject> Selected(Pivot pivot)
        {
            return pivot.SelectedItem == null ? Enumerable.Empty<DependencyObject>() : new[] { (DependencyObject)pivot.SelectedItem };
        }

        public string Show()
        {
            StringBuilder screen = new StringBuilder();
            screen.AppendLine("== " + Page.GetType().Name);
            if (AboutPrompt.Open != null)
            {
                screen.AppendLine("prompt: " + AboutPrompt.Open.Title + " | " + AboutPrompt.Open.VersionNumber + " | " + AboutPrompt.Open.Footer.Replace("\n", " "));
            }
            foreach (DependencyObject shown in Visible(Screen()))
            {
                string text = Describe(shown);
                if (text != null)
                {
                    screen.AppendLine(text);
                }
            }
            if (Page.ApplicationBar != null && Page.ApplicationBar.IsVisible && AboutPrompt.Open == null)
            {
                screen.Append("appbar:");
                foreach (ApplicationBarMenuItem button in Page.ApplicationBar.Buttons)
                {
                    screen.Append(" [" + button.Text + "]");
                }
                if (Page.ApplicationBar.IsMenuEnabled)
                {
                    foreach (ApplicationBarMenuItem item in Page.ApplicationBar.MenuItems)
                    {
                        screen.Append(" (" + item.Text + ")");
                    }
                }
                screen.AppendLine();
            }
            return screen.ToString();
        }

        private static string Describe(DependencyObject shown)
        {
            FrameworkElement element = shown as FrameworkElement;
            if (shown is Popup)
            {
                return "popup " + element.Name + ":";
            }
            if (shown is ListBox || shown is ListPicker || shown is Pivot)
            {
                Selector selector = (Selector)shown;
                string state = shown is ListPicker && ((ListPicker)shown).IsOpen ? " (open)" : "";
                state += ((Control)shown).IsEnabled ? "" : " (disabled)";
                IEnumerable<string> items = selector.View.Select((item, i) => "\n  [" + i + "]" + (i == selector.SelectedIndex ? "* " : " ")
                    + (shown is Pivot ? Convert.ToString(((PivotItem)item).Header) : TextOf(selector.Containers[i])));
                ContextMenu menu = selector.Containers.Take(shown is ListBox ? 1 : 0).SelectMany(Visible).Select(ContextMenuService.GetContextMenu).FirstOrDefault(m => m != null);
                string entries = menu == null ? "" : "\n  menu: " + string.Join(" / ", menu.Items.OfType<MenuItem>().Select(m => Convert.ToString(m.Header)));
                return shown.GetType().Name + " " + element.Name + state + ":" + string.Concat(items) + entries;
            }
            if (element == null || element.Name == null)
            {
                return null;
            }
            string text;
            if (shown is TextBlock)
            {
                text = ((TextBlock)shown).Text;
            }
            else if (shown is TextBox)
            {
                text = ((TextBox)shown).Text;
            }
            else if (shown is PasswordBox)
            {
                text = new string('*', ((PasswordBox)shown).Password.Length);
            }
            else if (shown is DatePicker)
            {
                DateTime? value = ((DatePicker)shown).Value;
                text = value == null ? "" : value.Value.ToString("yyyy-MM-dd");
            }
            else if (shown is Image)
            {
                BitmapSource source = ((Image)shown).Source as BitmapSource;
                text = source == null ? "(none)" : source.PixelWidth + "x" + source.PixelHeight;
            }
            else if (shown is Button || shown is SignInButton)
            {
                text = TextOf(shown);
            }
            else
            {
                return null;
            }
            Control control = shown as Control;
            return shown.GetType().Name + " " + element.Name + ": " + text + (control != null && !control.IsEnabled ? " (disabled)" : "");
        }

        private static string TextOf(DependencyObject root)
        {
            List<string> parts = new List<string>();
            foreach (DependencyObject shown in Visible(root))
            {
                ContentControl content = shown as ContentControl;
                if (shown is TextBlock && ((TextBlock)shown).Text.Length > 0)
                {
                    parts.Add(((TextBlock)shown).Text);
                }
                else if (content != null && content.Content is string)
                {
                    parts.Add((string)content.Content);
                }
                else if (shown is Image && ((Image)shown).Source is BitmapSource)
                {
                    BitmapSource source = (BitmapSource)((Image)shown).Source;
                    parts.Add("[photo " + source.PixelWidth + "x" + source.PixelHeight + "]");
                }
            }
            return string.Join(" ", parts);
        }
    }
}
