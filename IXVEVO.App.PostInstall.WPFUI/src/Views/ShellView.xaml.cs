/*
 * Code-behind for the shell window: the constructor loads its XAML, one handler minimizes the
 * window and another lets the user drag it with the mouse.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.App.PostInstall.WPFUI.ViewModels;
using IXVEVO.App.PostInstall.WPFUI.Views;
using System.Windows.Threading;
using IXVEVO.LFP.UserInterface;
using IXVEVO.ScrumManager;
using IXVEVO.App.PostInstall.WPFUI.Localization;
using System.Runtime.Remoting.Messaging;
using Unity;

namespace IXVEVO.App.PostInstall.WPFUI.Views
{
    public partial class ShellView
    {
        #region INITIALIZATION

        public ShellView()
        {
            InitializeComponent();
        }
        #endregion INIT

        #region METHODS

        /// <summary>
        /// Its signature fits RoutedEventHandler, so markup can attach it to a routed event such as
        /// a button click.
        /// </summary>
        void OnMinimize(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        #endregion METHODS


        #region EVENT HANDLERS

        private void OnDragStart(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // DragMove requires the left mouse button to be down, throws InvalidOperationException
            // otherwise, and returns once the button is released.
            DragMove();
        }
        #endregion
    }
}
