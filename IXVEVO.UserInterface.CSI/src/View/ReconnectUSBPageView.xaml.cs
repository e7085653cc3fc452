/*
 * WPF user control code-behind whose constructor only builds its XAML content and adds no other
 * behaviour.
 */
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for ReconnectUSBPageView.xaml
    /// </summary>
    public partial class ReconnectUSBPageView : UserControl
    {
        public ReconnectUSBPageView()
        {
            InitializeComponent();
        }
    }
}
