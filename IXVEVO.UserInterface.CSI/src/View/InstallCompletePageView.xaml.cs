/*
 * WPF user control code-behind whose constructor only builds the XAML-defined content and adds no
 * other behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for InstallCompletePageView.xaml
    /// </summary>
    public partial class InstallCompletePageView : UserControl
    {
        public InstallCompletePageView()
        {
            InitializeComponent();
        }
    }
}
