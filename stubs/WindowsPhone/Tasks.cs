// Stand-in for the phone's launchers and choosers (Microsoft.Phone.Tasks): launchers print what they would open.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        None,
        OK,
        Cancel
    }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
    }

    public class PhotoResult : TaskEventArgs
    {
        public Stream ChosenPhoto { get; internal set; }
    }

    public abstract class Launcher
    {
        public void Show()
        {
            // No other app opens as on the phone: Show only prints the task's type and each public
            // property, as in "PhoneCallTask PhoneNumber=… DisplayName=…".
            string fields = string.Join(" ", GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(this)));
            Console.WriteLine(GetType().Name + " " + fields);
        }
    }

    public sealed class PhoneCallTask : Launcher
    {
        public string PhoneNumber { get; set; }

        public string DisplayName { get; set; }
    }

    public sealed class SmsComposeTask : Launcher
    {
        public string To { get; set; }
    }

    public sealed class EmailComposeTask : Launcher
    {
        public string To { get; set; }

        public string Subject { get; set; }
    }

    public sealed class BingMapsTask : Launcher
    {
        public string SearchTerm { get; set; }

        public double ZoomLevel { get; set; }
    }

    public sealed class WebBrowserTask : Launcher
    {
        public Uri Uri { get; set; }
    }

    public sealed class MarketplaceDetailTask : Launcher
    {
    }

    public sealed class MarketplaceReviewTask : Launcher
    {
    }

    public sealed class MarketplaceSearchTask : Launcher
    {
        public string SearchTerms { get; set; }
    }

    /// <summary>
    /// Completes through the dispatcher with the photo file the host was given, else with Cancel;
    /// then the phone returns to the page, which is navigated to again.
    /// </summary>
    public class PhotoChooserTask
    {
        internal static string NextPhoto;

        /// <summary>
        /// PixelHeight, PixelWidth and ShowCamera are ignored and the file comes back uncropped,
        /// whereas the phone crops the chosen photo to the given size.
        /// </summary>
        public int PixelHeight { get; set; }

        public int PixelWidth { get; set; }

        public bool ShowCamera { get; set; }

        public event EventHandler<PhotoResult> Completed;

        public void Show()
        {
            string path = NextPhoto;
            NextPhoto = null;
            Dispatcher.Enqueue(() =>
            {
                PhotoResult result = new PhotoResult { TaskResult = path == null ? TaskResult.Cancel : TaskResult.OK };
                if (path != null)
                {
                    result.ChosenPhoto = new MemoryStream(File.ReadAllBytes(path));
                }
                if (Completed != null)
                {
                    Completed(this, result);
                }
                ((PhoneApplicationFrame)Application.Current.RootVisual).Page.RaiseNavigatedTo(new NavigationEventArgs(null));
            });
        }
    }
}
