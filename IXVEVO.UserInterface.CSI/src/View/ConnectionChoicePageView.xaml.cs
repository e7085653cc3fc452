/*
 * Code-behind for a connection choice page whose three TextInput handlers, one per radio option
 * (MAC, host name, IP address), move keyboard focus to the matching text box and fill it with the
 * typed text, so typing while an option is focused goes straight into that option's box.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.UserInterface.CSI.View
{
   public partial class ConnectionChoicePageView : UserControl
   {
      public ConnectionChoicePageView()
      {
         InitializeComponent();
      }

      private void radioMac_TextInput(object sender, TextCompositionEventArgs e)
      {
          // Focusable is set first because Focus() will not give focus to an element that isn't
          // focusable; the typed text then replaces whatever the box held.
          MacTextBox.Focusable = true;
          MacTextBox.Focus();
          Keyboard.Focus(MacTextBox);
          MacTextBox.Text = e.Text;
          MacTextBox.CaretIndex = MacTextBox.Text.Length + 1;
      }

      private void radioHost_TextInput(object sender, TextCompositionEventArgs e)
      {
          HostNameTextBox.Focusable = true;
          HostNameTextBox.Focus();
          Keyboard.Focus(HostNameTextBox);
          HostNameTextBox.Text = e.Text;
          HostNameTextBox.CaretIndex = HostNameTextBox.Text.Length + 1;
      }

      private void radioIP_TextInput(object sender, TextCompositionEventArgs e)
      {
          IPAddressTextBox.Focusable = true;
          IPAddressTextBox.Focus();
          Keyboard.Focus(IPAddressTextBox);
          IPAddressTextBox.Text = e.Text;
          IPAddressTextBox.CaretIndex = IPAddressTextBox.Text.Length + 1;
      }
   }
}
