using System.Reflection;
using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;
using IXVEVO.UserInterface.CSI.ViewModel;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The wizard (WPF) does not run here; its manual wireless page's passkey rule needs no window.
    /// </summary>
    public class WizardTests
    {
        [Theory]
        [InlineData(WiFiEncryptionType.WEP, "abcde", true)]
        [InlineData(WiFiEncryptionType.WEP, "A1B2C3D4E5", true)]
        [InlineData(WiFiEncryptionType.WEP, "A1B2C3D4EG", false)]
        [InlineData(WiFiEncryptionType.WEP, "abcdef", false)]
        [InlineData(WiFiEncryptionType.WPA2PSK, "1234567", false)]
        [InlineData(WiFiEncryptionType.WPA2PSK, "12345678", true)]
        [InlineData(WiFiEncryptionType.WPAPSK, "0123456789abcdef0123456789abcdef0123456789abcdef0123456789abcdef", true)]
        [InlineData(WiFiEncryptionType.WPA2Enterprise, "0123456789abcdef0123456789abcdef0123456789abcdef0123456789abcdeX", false)]
        [InlineData(WiFiEncryptionType.WE_None, "", true)]
        [InlineData(WiFiEncryptionType.WE_Unknown, "anything", false)]
        public void ManualWirelessPasskeyFollowsTheSecurityType(WiFiEncryptionType type, string passkey, bool valid)
        {
            var page = new WifiManualSSIDPageViewModel { Logger = TestHost.Container.Resolve<ILogger>() };
            page.SecTypeUserInput = type;
            page.PasswordUserInput = passkey;

            var isValid = typeof(WifiManualSSIDPageViewModel).GetMethod("IsValid", BindingFlags.Instance | BindingFlags.NonPublic);

            Assert.Equal(valid, (bool)isValid.Invoke(page, null));
            Assert.Equal(!valid && type != WiFiEncryptionType.WE_Unknown, page.PassKeyInvalid);
        }
    }
}
