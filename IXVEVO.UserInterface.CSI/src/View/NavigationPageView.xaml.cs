using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for NavigationPageView.xaml
    /// </summary>
    public partial class NavigationPageView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; LaunchItems gets no code-behind handling here.
        /// </summary>
        public NavigationPageView()
        {
            InitializeComponent();
        }
    }
}
