/*
 * Code-behind for the PostInstallView XAML partial class; its only logic is the constructor, which
 * builds the markup-defined element tree.
 */
using IXVEVO.ScrumManager;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.LFP.UserInterface;
using Unity;
using IXVEVO.App.PostInstall.WPFUI.Localization;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using IXVEVO.App.PostInstall.WPFUI.ViewModels;
using System.Windows.Controls.Primitives;

namespace IXVEVO.App.PostInstall.WPFUI.Views
{
    public partial class PostInstallView
    {
        #region INITALIZATION

        public PostInstallView()
        {
            // Must run before any named element from the XAML is used, since the generated fields
            // are assigned here.
            InitializeComponent();
        }
        #endregion INITIALIZATION
    }
}
