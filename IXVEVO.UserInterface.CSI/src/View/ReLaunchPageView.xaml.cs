using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for ReLaunchPageView.xaml
    /// </summary>
    public partial class ReLaunchPageView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the three radio buttons have no handlers here.
        /// </summary>
        public ReLaunchPageView()
        {
            InitializeComponent();
        }
    }
}
