/*
 * WPF user control code-behind that blocks typing and editing keys in the rtbPrivacy text control
 * and turns its Up and Down arrows into page moves. The preview key handler swallows every key
 * except the arrows, Home, End, Page Down, Page Up and Tab, then pages rtbPrivacy for the vertical
 * arrows.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for PrivacyInfoPageView.xaml
    /// </summary>
    public partial class PrivacyInfoPageView : UserControl
    {
        public PrivacyInfoPageView()
        {
            InitializeComponent();
        }

        
        private void rtbPrivacy_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Emulate Page Up and Page Down
            if ( (e.Key != Key.Down) && 
                 (e.Key != Key.Up) && 
                 (e.Key != Key.Left) && 
                 (e.Key != Key.Right) && 
                 (e.Key != Key.Home) && 
                 (e.Key != Key.End) &&
                 (e.Key != Key.Next) &&
                 (e.Key != Key.Prior) &&
                 (e.Key != Key.Tab) 
               )
                e.Handled = true;

            // Down and Up stay unhandled, so the control still gets the arrow after the page move;
            // a letter key was handled above and types nothing.
            switch(e.Key)
            {
                case Key.Down:
                    this.rtbPrivacy.PageDown();
                    break;
                case Key.Up:
                    this.rtbPrivacy.PageUp();
                    break;
            }
        }
    }
}
