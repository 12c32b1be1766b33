/*
 * Main menu page of the phone app: each of its buttons navigates to another page by a relative
 * URI, and on arrival the page takes part in restoring the app's last page. The constructor wires
 * the four click handlers after InitializeComponent. OnNavigatedTo consults the App's
 * DormantStateInfo to decide whether to hand over navigation or record this page as current.
 * CreateAd builds an ad banner and adds it to the page's layout root.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Rythmn_Trainer.Model;
using System.Windows.Navigation;

namespace Rythmn_Trainer.View
{
    public partial class MainMenuPage : PhoneApplicationPage
    {
        // Constructor
        public MainMenuPage()
        {
            InitializeComponent();

            Control_ChallengeButton.Click += new RoutedEventHandler(Control_ChallengeButton_Click);
            Control_LibraryButton.Click += new RoutedEventHandler(Control_LibraryButton_Click);
            Control_SettingsButton.Click += new RoutedEventHandler(Control_SettingsButton_Click);
            Control_Help.Click += new RoutedEventHandler(Control_Help_Click);
        }

        void Control_Help_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/View/HowToUseView.xaml", UriKind.Relative));
        }

        private void CreateAd(Boolean isDebug)
        {
            // With isDebug the control uses test values and a text ad. Otherwise it uses an
            // Image480_80 unit, whose size matches the 480 by 80 set below.
            Microsoft.Advertising.Mobile.UI.AdControl adControl = null; 
            if (isDebug)
            {
                adControl = new Microsoft.Advertising.Mobile.UI.AdControl("test_client",
                                                                          "TextAd",
                                                                          true);
            }
            else
            {
                adControl = new Microsoft.Advertising.Mobile.UI.AdControl("YOUR_APPLICATION_ID",
                                                                          //PublisherID created for your application
                                                                          "Image480_80",
                                                                          //AdunitID created for your application
                                                                          true);
            }
            // Bottom alignment places the banner along the lower edge of LayoutRoot.
            adControl.VerticalAlignment = VerticalAlignment.Bottom;
            adControl.Width = 480;
            adControl.Height = 80;
            LayoutRoot.Children.Add(adControl);
        }

        void Control_SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/View/SettingsView.xaml", UriKind.Relative));
        }

        void Control_LibraryButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/View/Libary.xaml", UriKind.Relative));
        }

        void Control_ChallengeButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            App app = Application.Current as App;
            // Until the app's initial navigation is marked done, this page passes its URI and
            // itself to NavigateToLastPage instead of recording itself. After that it only records
            // MainMenu as the current page.
            if (!app.DormantStateInfo.InitialNavigationDone)
            {
                app.DormantStateInfo.NavigateToLastPage(e.Uri, this);
            }
            else
                app.DormantStateInfo.CurrentPage = PageTypes.MainMenu;
            base.OnNavigatedTo(e);
        }
    }
}
