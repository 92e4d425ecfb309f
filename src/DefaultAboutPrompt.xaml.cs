/*
 * Handles the three buttons of an about prompt control, each handing off to a phone launcher task:
 * a marketplace search for the publisher's other apps, a prefilled feedback email, and the
 * publisher's website in the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace Safehouse
{
    public partial class DefaultAboutPrompt : UserControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DefaultAboutPrompt()
        {
            InitializeComponent();


       }


        // "more apps" button navigate user to the publisher's other apps in the marketplace
        private void moreappsBTN_Click(object sender, RoutedEventArgs e)
        {

            MarketplaceSearchTask marketplaceSearchTask = new MarketplaceSearchTask
            {
                SearchTerms = "TheSelbeTor"
            };

            marketplaceSearchTask.Show();
        }

        private void feedbackBTN_Click(object sender, RoutedEventArgs e)
        {
            // Only the recipient and subject are filled in; the user writes the body and sends it
            // from the email app.
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "feedback@appvendor.example";
            emailComposeTask.Subject = "Safehouse feedback and error reporting";
            emailComposeTask.Show();
        }

        // "web" button navigate the user to the publisher's website
        private void webBTN_Click(object sender, RoutedEventArgs e)
        {
                WebBrowserTask webBrowserTask = new WebBrowserTask();
                // The browser task needs an absolute address.
                webBrowserTask.Uri = new Uri("http://www.appvendor.example", UriKind.Absolute);
                webBrowserTask.Show();

        }


    }
}
