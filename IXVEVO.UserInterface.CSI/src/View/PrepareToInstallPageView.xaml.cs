/*
 * WPF user control code-behind whose constructor only builds its XAML content and adds no other
 * behaviour.
 */
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for PrepareToInstallPageView.xaml
    /// </summary>
    public partial class PrepareToInstallPageView : UserControl
    {
        public PrepareToInstallPageView()
        {
            InitializeComponent();
        }
    }
}
