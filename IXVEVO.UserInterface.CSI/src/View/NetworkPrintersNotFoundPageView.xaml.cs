/*
 * WPF user control code-behind whose constructor only builds its XAML content and adds no further
 * behaviour.
 */
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for NetworkPrintersNotFoundPageView.xaml
    /// </summary>
    public partial class NetworkPrintersNotFoundPageView : UserControl
    {
        public NetworkPrintersNotFoundPageView()
        {
            InitializeComponent();
        }
    }
}
