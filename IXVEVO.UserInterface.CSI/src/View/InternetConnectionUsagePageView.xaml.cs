/*
 * WPF user control code-behind that blocks typing and editing keys in the rtbICU text control and
 * turns its Up and Down arrows into page moves. The preview key handler swallows every key except
 * the arrows, Home, End, Page Down, Page Up and Tab, then pages rtbICU for the two vertical
 * arrows.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for InternetConnectionUsagePageView.xaml
    /// </summary>
    public partial class InternetConnectionUsagePageView : UserControl
    {
        public InternetConnectionUsagePageView()
        {
            InitializeComponent();
        }

        
        private void rtbICU_PreviewKeyDown(object sender, KeyEventArgs e)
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

            // Down and Up are left unhandled, so the control still receives the arrow after the
            // page move; a letter key, by contrast, was marked handled above and types nothing.
            switch(e.Key)
            {
                case Key.Down:
                    this.rtbICU.PageDown();
                    break;
                case Key.Up:
                    this.rtbICU.PageUp();
                    break;
            }
        }
    }
}
