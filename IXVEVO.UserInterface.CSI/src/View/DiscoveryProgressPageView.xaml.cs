using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.UserInterface.CSI.ViewModel;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for DiscoveryProgressPageView.xaml
    /// </summary>
    public partial class DiscoveryProgressPageView : UserControl
    {
        /// <summary>
        /// View constructor. View is populated via XAML file.
        /// </summary>
        public DiscoveryProgressPageView()
        {
            // InitializeComponent creates the progress bar. The class adds no behaviour beyond the
            // XAML content.
            InitializeComponent();
        }
     }
}
