using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for RebootNowPageView.xaml
    /// </summary>
    public partial class RebootNowPageView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; both reboot buttons get no handlers here.
        /// </summary>
        public RebootNowPageView()
        {
            InitializeComponent();
        }
    }
}
