/*
 * WPF user control code-behind that builds its XAML content and answers hyperlink clicks by
 * starting a process on the link's absolute URI.
 */
using System.Windows.Controls;
using System;
using System.Windows.Navigation;
using System.Diagnostics;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for InternetConnectionSettingsPageView.xaml
    /// </summary>
    public partial class InternetConnectionSettingsPageView : UserControl
    {
        public InternetConnectionSettingsPageView()
        {
            InitializeComponent();
        }

        // For the hyperlink action
        private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            string navigateUri = e.Uri.AbsoluteUri;
            ProcessStartInfo info = new ProcessStartInfo(navigateUri);
            Process.Start(info);
            // Marking the routed event handled stops it travelling further, so nothing else also
            // navigates to the link.
            e.Handled = true;
        }
    }
}
