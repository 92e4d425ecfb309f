// Stand-in for Silverlight's page navigation (System.Windows.Navigation), served by the phone's frame.
using System;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Windows.Threading;

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack
        {
            get { return frame.BackStack.Count > 0; }
        }

        public bool Navigate(Uri source)
        {
            Dispatcher.Enqueue(() => frame.NavigateNow(source));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
            {
                throw new InvalidOperationException("No entry in the back stack.");
            }
            Dispatcher.Enqueue(frame.GoBackNow);
        }

        public void RemoveBackEntry()
        {
            // The phone's RemoveBackEntry gives back the JournalEntry it removed; this one returns
            // nothing.
            frame.BackStack.Pop();
        }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(string query)
        {
            QueryString = new Dictionary<string, string>();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                QueryString[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }
        }

        public IDictionary<string, string> QueryString { get; }
    }

    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}
