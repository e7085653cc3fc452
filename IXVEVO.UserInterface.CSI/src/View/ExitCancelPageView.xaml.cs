using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for ExitCancelPageView.xaml
    /// </summary>
    public partial class ExitCancelPageView : UserControl
    {
        /// <summary>
        /// View constructor. View is populated via XAML file.
        /// </summary>
        public ExitCancelPageView()
        {
            // InitializeComponent creates the progress bar for the cancel exit page.
            InitializeComponent();
        }

    }
}
