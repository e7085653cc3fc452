using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for StatusAnimationPage.xaml
    /// </summary>
    public partial class StatusAnimationPage : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this page adds no code-behind behavior.
        /// </summary>
        public StatusAnimationPage()
        {
            InitializeComponent();
        }
    }
}
