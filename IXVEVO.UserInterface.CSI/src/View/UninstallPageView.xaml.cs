using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for UninstallPageView.xaml
    /// </summary>
    public partial class UninstallPageView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; its buttons and checkbox get no handlers here.
        /// </summary>
        public UninstallPageView()
        {
            InitializeComponent();
        }
    }
}
