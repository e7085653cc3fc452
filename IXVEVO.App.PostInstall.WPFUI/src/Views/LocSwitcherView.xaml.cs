using System.Windows.Controls;

namespace IXVEVO.App.PostInstall.WPFUI.Views
{
    /// <summary>
    /// Interaction logic for LocSwitcherView.xaml
    /// </summary>
    public partial class LocSwitcherView : UserControl
    {
        /// <summary>
        /// Does nothing beyond loading the XAML markup.
        /// </summary>
        public LocSwitcherView()
        {
            InitializeComponent();
        }
    }
}
