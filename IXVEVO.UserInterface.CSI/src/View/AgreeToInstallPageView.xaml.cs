using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.UserInterface.CSI.ViewModel;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for AgreeToInstallPageView.xaml
    /// </summary>
    public partial class AgreeToInstallPageView : UserControl
    {
        /// <summary>
        /// View constructor. View is populated via XAML file.
        /// </summary>
        public AgreeToInstallPageView()
        {
            // InitializeComponent creates the text blocks, component lists and hyperlinks named in
            // the XAML for this page.
            InitializeComponent();
        }
    }
}
