using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.UserInterface.CSI.ViewModel;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// This is a view handled by Caliburn Micro.  It is dynamically put into the shell view.
    /// </summary>
    public partial class WelcomePageView : UserControl
    {
        /// <summary>
        /// View constructor. View is populated via XAML file.
        /// </summary>
        public WelcomePageView()
        {
            // InitializeComponent builds this page from its XAML. The page has no code-behind
            // logic because the shell hosts it.
            InitializeComponent();
        }
      
    }
}
