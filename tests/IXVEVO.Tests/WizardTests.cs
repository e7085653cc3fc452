using System.IO;
using System.Reflection;
using System.Threading;
using Caliburn.Core;
using IXVEVO.CommonTools.CSI;
using IXVEVO.DeviceCommunication.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.InstallManager.CSI;
using IXVEVO.UserInterface.CSI.ViewModel;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The wizard (WPF) does not run here; its view model and pages run without a window, driven as
    /// its views' action messages drive them.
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

        /// <summary>
        /// The wizard's view model as CSIView builds it, on the relaunch after a network install of
        /// 192.0.2.20; pages come from Caliburn's container, as App hands it in.
        /// </summary>
        static CSIViewModel ReLaunchedWizard()
        {
            DIContainer container = TestHost.NewInstallerContainer();
            container.Resolve<IInstallData>().CreateData(DeviceConnectionType.WiredNetwork,
                new Installer_NetworkPrinter { IPv4Address = "192.0.2.20" }, null, "Velvito Calmelix 200");
            var wizard = new CSIViewModel(container.Resolve<ILogger>(), container.Resolve<IInstallManager>(), container.Resolve<IInstallOptions>(),
                new SimpleContainer(), container.Resolve<IProcessStart>());
            Assert.Equal("ReLaunchPage", wizard.CurrentPage.PageName);
            return wizard;
        }

        static void WaitForPage(CSIViewModel wizard, string pageName)
        {
            for (int i = 0; i < 300 && wizard.CurrentPage.PageName != pageName; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(pageName, wizard.CurrentPage.PageName);
        }

        [Fact]
        public void ReLaunchBonusPackChoiceStartsTheDefaultFlowOnNext()
        {
            CSIViewModel wizard = ReLaunchedWizard();
            ((ReLaunchPageViewModel)wizard.CurrentPage).RadioBonusPackSelected(true);
            wizard.GoToNextPage();

            Assert.Equal("AgreeToInstallPage", wizard.CurrentPage.PageName);
        }

        /// <summary>
        /// A warning shows the error page with Next on and Cancel off, and Next goes on with the flow;
        /// an error raised later shows that page with Cancel on and Next off.
        /// </summary>
        [Fact]
        public void AnErrorAfterAWarningIsShownAsAnError()
        {
            CSIViewModel wizard = ReLaunchedWizard();
            ((ReLaunchPageViewModel)wizard.CurrentPage).RadioBonusPackSelected(true);
            wizard.GoToNextPage();
            wizard.CurrentPage.RaisePropertyChanged("UserWarning");
            Assert.Equal("ErrorPage", wizard.CurrentPage.PageName);
            Assert.True(wizard.IsNextEnabled);
            Assert.False(wizard.IsCancelEnabled);

            wizard.GoToNextPage();
            Assert.Equal("PreparingToInstallPage", wizard.CurrentPage.PageName);
            wizard.CurrentPage.RaisePropertyChanged("ErrorPage");

            Assert.Equal("ErrorPage", wizard.CurrentPage.PageName);
            Assert.False(wizard.IsNextEnabled);
            Assert.True(wizard.IsCancelEnabled);
        }

        /// <summary>
        /// A Smart Install search by hardware address that finds no printer searches again by the
        /// printer's IPv4 address.
        /// </summary>
        [Fact]
        public void SmartInstallSearchByHardwareAddressRetriesByIPv4Address()
        {
            CSIViewModel wizard = ReLaunchedWizard();
            IInstallManager installManager = wizard.ViewModelInstallManager;
            installManager.ConnectionState.SetState(ConnectionStatusType.USBSmartInstallDevice);
            installManager.DiscoverySelection = new DeviceDiscoverySelection
                { DiscoverySelectionType = DeviceDiscoveryType.MAC, HardwareAddress = "00:1B:3C:00:00:99", IPv4Address = "192.0.2.21" };
            ((CSIPageViewModelBase)wizard.CurrentPage).SubscribeToInstMgrDiscoveryProgressEvents();
            installManager.StartNetworkDeviceDiscovery(installManager.NetworkModelFilter, "00:1B:3C:00:00:99", DeviceDiscoveryType.MAC);

            for (int i = 0; i < 300 && installManager.NetworkDeviceToInstall?.IPv4Address != "192.0.2.21"; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("192.0.2.21", installManager.NetworkDeviceToInstall?.IPv4Address);
        }

        /// <summary>
        /// The wireless reconfiguration's discovery finds the installed printer; its page opens the
        /// configured help, searches again, and a stopped search ends on the same page.
        /// </summary>
        [Fact]
        public void PrintersFoundPageOffersHelpAndSearchAgainAndStopEndsTheSearch()
        {
            CSIViewModel wizard = ReLaunchedWizard();
            ((ReLaunchPageViewModel)wizard.CurrentPage).RadioReConfigWireless(true);
            wizard.GoToNextPage();
            wizard.GoToNextPage();
            var discovery = (DiscoveryProgressPageViewModel)wizard.CurrentPage;
            discovery.UpdateProgress();
            WaitForPage(wizard, "NetworkPrintersFoundPage");

            Assert.True(wizard.CanLaunchHelpWizard());
            wizard.LaunchHelpWizard();
            string record = File.ReadAllText(WindowsHost.HostState.PathOf("record.log"));
            Assert.Contains("open https://support.printvendor.example/calmelix/help/wired", record);

            ((NetworkPrintersFoundPageViewModel)wizard.CurrentPage).SearchAgain();
            Assert.Same(discovery, wizard.CurrentPage);
            discovery.UpdateProgress();
            discovery.StopSearch();
            Assert.True(discovery.HideStopSearchButton);
            WaitForPage(wizard, "NetworkPrintersFoundPage");
            Assert.True(wizard.ViewModelInstallManager.LastDeviceDiscoveryStopped);
        }
    }
}
