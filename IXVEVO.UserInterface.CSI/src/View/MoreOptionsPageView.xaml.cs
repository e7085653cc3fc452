using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for MoreOptionsPageView.xaml
    /// </summary>
    public partial class MoreOptionsPageView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this page adds no code-behind behavior.
        /// </summary>
        public MoreOptionsPageView()
        {
            InitializeComponent();
        }
    }
}
