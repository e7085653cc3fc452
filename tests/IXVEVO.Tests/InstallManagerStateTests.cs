using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.InstallManager.CSI;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// Connection states the install manager keeps for the wizard, with the install manager as the
    /// installer's container builds it.
    /// </summary>
    public class InstallManagerStateTests
    {
        /// <summary>
        /// Subscribes before starting, so a completion raised during the start call is not missed.
        /// It unsubscribes in finally, so a later call on the same manager does not set a disposed
        /// event.
        /// </summary>
        static ReturnStatusType Discover(IInstallManager installManager, string address)
        {
            using (var complete = new ManualResetEventSlim())
            {
                ReturnStatusType status = ReturnStatusType.Unknown;
                // status is only read after the wait succeeds. Unknown is returned only if the
                // event never sets it.
                EventHandler onComplete = (sender, e) => { status = ((CompletionEventData)e).Status; complete.Set(); };
                installManager.NetworkDeviceDiscoveryComplete += onComplete;
                try
                {
                    installManager.StartNetworkDeviceDiscovery(installManager.NetworkModelFilter, address, DeviceDiscoveryType.IPv4);
                    // A 30-second cap turns a discovery that never completes into a failure
                    // instead of a hang.
                    Assert.True(complete.Wait(TimeSpan.FromSeconds(30)), "discovery complete event");
                }
                finally
                {
                    installManager.NetworkDeviceDiscoveryComplete -= onComplete;
                }
                return status;
            }
        }

        [Fact]
        public void FindingTheDeviceOnTheNetworkEndsItsWirelessSetUpOverUsb()
        {
            // A fresh host state, so no earlier test's devices or install data are found.
            TestHost.NewHostState();
            var installManager = TestHost.Container.Resolve<IInstallManager>();
            Assert.Equal(ReturnStatusType.COMPLETE, installManager.Initialize());
            // As after plug and play completed for the wireless choice.
            installManager.ConnectionState.AddState(ConnectionStatusType.USB_NEEDS_SWITCH);

            // Nothing of the product at this address, so the pending USB switch must stay.
            Discover(installManager, "192.0.2.99");
            Assert.True(installManager.ConnectionState.CheckState(ConnectionStatusType.USB_NEEDS_SWITCH));

            // Finding the device on the network clears the pending switch.
            Assert.Equal(ReturnStatusType.COMPLETE, Discover(installManager, "192.0.2.20"));
            Assert.False(installManager.ConnectionState.CheckState(ConnectionStatusType.USB_NEEDS_SWITCH));
        }

        [Fact]
        public void ADiscoveryByIPAddressWithoutOneFindsThePrinterOfTheLastInstall()
        {
            DIContainer container = TestHost.NewInstallerContainer();
            var installManager = container.Resolve<IInstallManager>();
            // Written before Initialize, so the manager starts with this install as the last one.
            container.Resolve<IInstallData>().CreateData(DeviceConnectionType.WiredNetwork,
                new Installer_NetworkPrinter { IPv4Address = "192.0.2.20" }, null, "Velvito Calmelix 200");
            Assert.Equal(ReturnStatusType.COMPLETE, installManager.Initialize());

            // As the wizard's wireless reconfiguration presets it.
            Assert.Equal(ReturnStatusType.COMPLETE, Discover(installManager, null));
            // A null address falls back to the last install's IPv4 address.
            Assert.Equal("192.0.2.20", installManager.DiscoveredDevices.Single().IPv4Address);
        }

        [Fact]
        public void AFailedInstallRecordsAUserErrorSoTheWizardShowsItsErrorPage()
        {
            DIContainer container = TestHost.NewInstallerContainer();
            var installManager = container.Resolve<IInstallManager>();
            Assert.Equal(ReturnStatusType.COMPLETE, installManager.Initialize());
            // WiredNetwork is chosen but no device is given, so Install must fail and leave a user
            // error.
            installManager.ConnectionSelection = DeviceConnectionType.WiredNetwork;

            Assert.Equal(ReturnStatusType.FAILED, installManager.Install(false, null));
            Assert.True(installManager.IsUserErrorPresent);
        }

        [Fact]
        public void SmartInstallDeviceIsReportedSwitchedToItsPrinterModeAndItsEndPointRemoved()
        {
            DIContainer container = TestHost.NewInstallerContainer();
            var installManager = container.Resolve<IInstallManager>();
            string usb = WindowsHost.HostState.PathOf("usb.txt");
            // One line per device: the device instance ID and the second field are separated by a
            // tab.
            File.WriteAllText(usb, "USBSTOR\\CDROM&VEN_VELVITO&PROD_SMART_INSTALL\\5&2A1B3C&0&1\tSMARTINSTALL\\Velvito Calmelix 200\n");
            // Its configuration sets SupportsSmartInstall.
            container.Resolve<IInstallerConfig>().ProductInfo.SupportsSmartInstall = true;
            // Both the usb file and the smart-install flag must be in place before Initialize.
            Assert.Equal(ReturnStatusType.COMPLETE, installManager.Initialize());

            Assert.True(installManager.IsSmartInstallDeviceConnected(true));
            Assert.True(installManager.ConnectionState.CheckState(ConnectionStatusType.SmartInstallDevice));

            // Switching rewrites the line with the printer-mode hardware ID. After that, both
            // detection and the connection-state flag clear.
            Assert.True(installManager.SwitchConnectedSmartInstallDevice());
            Assert.Contains("\tUSB\\VID_F0E1&PID_0A02&REV_0100&MI_00", File.ReadAllText(usb));
            Assert.False(installManager.IsSmartInstallDeviceConnected(true));
            Assert.False(installManager.ConnectionState.CheckState(ConnectionStatusType.SmartInstallDevice));

            // Removing the end points empties the usb file.
            Assert.Equal(ReturnStatusType.FinishedSuccess, installManager.RemovePrintEndPointsForSmartInstall());
            Assert.Equal(string.Empty, File.ReadAllText(usb).Trim());
        }
    }
}
