/*
 * Code-behind for a user control whose only behavior is loading its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for PleaseWaitWifiPageView.xaml
    /// </summary>
    public partial class PleaseWaitWifiPageView : UserControl
    {
        public PleaseWaitWifiPageView()
        {
            InitializeComponent();
        }
    }
}
