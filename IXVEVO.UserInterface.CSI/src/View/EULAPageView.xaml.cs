/*
 * Code-behind for the license page, whose content comes from XAML; its key handler limits which
 * keys reach the license text box and turns Up and Down into page scrolls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.UserInterface.CSI.ViewModel;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for EULAPageView.xaml
    /// </summary>
    public partial class EULAPageView : UserControl
    {
        /// <summary>
        /// View constructor. View is populated via XAML file.
        /// </summary>
        public EULAPageView()
        {
            InitializeComponent();
        }

        private void rtbEULA_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key except arrows, Home, End, Page Down (Next), Page Up (Prior) and Tab is
            // marked handled, so typing cannot change the text.
            if (e.Key != Key.Down && e.Key != Key.Up && e.Key != Key.Left &&
                e.Key != Key.Right && e.Key != Key.Home && e.Key != Key.End &&
                e.Key != Key.Next && e.Key != Key.Prior && e.Key != Key.Tab) e.Handled = true;
            // Up and Down are not marked handled, so the box still gets them after the page move
            // here.
            switch (e.Key)
            {
                case Key.Down:
                    this.rtbEULA.PageDown();
                    break;
                case Key.Up:
                    this.rtbEULA.PageUp();
                    break;
            }
        }
    }
}
