using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for PleaseWaitPageView.xaml
    /// </summary>
    public partial class PleaseWaitPageView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; progressBar1 has no code-behind handling here.
        /// </summary>
        public PleaseWaitPageView()
        {
            InitializeComponent();
        }
    }
}
