/*
 * Code-behind whose constructor only loads the control's XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    public partial class DirectConnectPageView : UserControl
    {
        public DirectConnectPageView()
        {
            InitializeComponent();
        }
    }
}
