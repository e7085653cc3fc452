using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.UserInterface.CSI.ViewModel;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for ErrorPageView.xaml
    /// </summary>
    public partial class ErrorPageView : UserControl
    {
        /// <summary>
        /// View constructor. View is populated via XAML file.
        /// </summary>
        public ErrorPageView()
        {
            // InitializeComponent builds this page from XAML. The class adds no behaviour beyond
            // the XAML content.
            InitializeComponent();
        }
       
    }
}
