using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.UserInterface.CSI.ViewModel;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for ExitPageView.xaml
    /// </summary>
    public partial class ExitPageView : UserControl
    {
        /// <summary>
        /// View constructor. View is populated via XAML file.
        /// </summary>
        public ExitPageView()
        {
            // InitializeComponent creates the progress bar. The class adds no behaviour beyond the
            // XAML content.
            InitializeComponent();
        }
       
    }
}
