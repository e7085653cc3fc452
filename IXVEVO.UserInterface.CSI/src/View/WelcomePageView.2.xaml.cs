using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// </summary>
    public partial class WelcomePageView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this page adds no code-behind behavior.
        /// </summary>
        public WelcomePageView()
        {
            InitializeComponent();
        }
    }
}
