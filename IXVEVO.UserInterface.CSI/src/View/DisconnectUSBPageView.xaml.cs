using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.UserInterface.CSI.ViewModel;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for DisconnectUSBPageView.xaml
    /// </summary>
    public partial class DisconnectUSBPageView : UserControl
    {
        /// <summary>
        /// View constructor. View is populated via XAML file.
        /// </summary>
        public DisconnectUSBPageView()
        {
            // InitializeComponent creates the disconnect image, the UsbAlreadyDisconnected button
            // and the progress bar.
            InitializeComponent();
        }
      
    }
}
