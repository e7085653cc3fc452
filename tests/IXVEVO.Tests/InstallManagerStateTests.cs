using System;
using System.Threading;
using IXVEVO.CommonTools.CSI;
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
        static ReturnStatusType Discover(IInstallManager installManager, string address)
        {
            using (var complete = new ManualResetEventSlim())
            {
                ReturnStatusType status = ReturnStatusType.Unknown;
                EventHandler onComplete = (sender, e) => { status = ((CompletionEventData)e).Status; complete.Set(); };
                installManager.NetworkDeviceDiscoveryComplete += onComplete;
                try
                {
                    installManager.StartNetworkDeviceDiscovery(installManager.NetworkModelFilter, address, DeviceDiscoveryType.IPv4);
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
            TestHost.NewHostState();
            var installManager = TestHost.Container.Resolve<IInstallManager>();
            Assert.Equal(ReturnStatusType.COMPLETE, installManager.Initialize());
            // As after plug and play completed for the wireless choice.
            installManager.ConnectionState.AddState(ConnectionStatusType.USB_NEEDS_SWITCH);

            Discover(installManager, "192.0.2.99");
            Assert.True(installManager.ConnectionState.CheckState(ConnectionStatusType.USB_NEEDS_SWITCH));

            Assert.Equal(ReturnStatusType.COMPLETE, Discover(installManager, "192.0.2.20"));
            Assert.False(installManager.ConnectionState.CheckState(ConnectionStatusType.USB_NEEDS_SWITCH));
        }
    }
}
