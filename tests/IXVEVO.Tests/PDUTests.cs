using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.PDUObjects.CSI;
using Microsoft.Win32;
using WindowsHost;
using Xunit;

// The stand-in PC's state folder (IXVEVO_HOST_STATE) and the current folder belong to the process,
// so test classes that set them must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVO.Tests
{
    public class PDUTests
    {
        /// <summary>
        /// Tests delete this key first, so an entry left by an earlier run cannot satisfy the
        /// asserts.
        /// </summary>
        const string ArpKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{CALMELIX01}";

        /// <summary>
        /// The engine of that class from a new installer container (TestHost.NewInstallerContainer: a
        /// config of its own, so a test may change an action), set up from the shipped config's engine
        /// item and activated as the install manager does.
        /// </summary>
        static InstallPDUEngine Engine(string className, out DIContainer container)
        {
            // A container of its own, so a test that edits an action or a PDU leaves other tests'
            // config untouched.
            container = TestHost.NewInstallerContainer();
            var config = container.Resolve<IInstallerConfig>();

            PDUEngineItem item = config.PDUEngineItems.Single(e => e.ClassName == className);
            // Resolved by its registered name, which is the engine item's class name.
            var engine = container.Resolve<InstallPDUEngine>(item.ClassName);
            engine.PDUEngineName = item.Name;
            engine.PDUTypeID = item.PDUTypeID;
            engine.DateCode = item.DateCode;
            engine.ConnectionType = DeviceConnectionType.WiredNetwork;
            // Activation fills PDUList from the config. The tests below index into it, so it must
            // succeed.
            Assert.Equal(ReturnStatusType.Successful, engine.ActivatePDUsForThisEngine());
            return engine;
        }

        static string[] StoreInfs()
        {
            string store = HostState.PathOf("System32/DriverStore/FileRepository");
            // A missing store folder yields no files instead of throwing, so "store is empty"
            // holds on a fresh state.
            return Directory.Exists(store) ? Directory.GetFiles(store, "calmelix.inf", SearchOption.AllDirectories) : new string[0];
        }

        static string Record()
        {
            return File.ReadAllText(HostState.PathOf("record.log"));
        }

        [Fact]
        public void DriverPduUninstallRemovesItsPackageFromTheDriverStoreAndLeavesTheSpoolerRunning()
        {
            DIContainer container;
            InstallPDUEngine engine = Engine("DriverPDUEngine", out container);
            Assert.Equal(ReturnStatusType.SUCCESS, engine.PrepareToInstall());
            // Exactly one copy of the package must be in the store after preparing; its path is
            // kept to check removal.
            string storeInf = StoreInfs().Single();
            Assert.Equal(ReturnStatusType.SUCCESS, engine.Install(new Installer_NetworkPrinterPort { PortName = "IP_192.0.2.10" }, true));

            Assert.Equal(ReturnStatusType.SUCCESS, engine.Uninstall());
            Assert.False(File.Exists(storeInf));
            // The spooler must be running again after the uninstall.
            Assert.Equal("Running", HostServiceManipulator.State("Spooler"));
        }

        [Fact]
        public void SoftwarePduRunsMsiexecWithTheConfigsParametersAndWritesItsArpEntryWhichUninstallRemoves()
        {
            // false: no exception if the key is absent.
            Registry.LocalMachine.DeleteSubKeyTree(ArpKey, false);
            DIContainer container;
            InstallPDUEngine engine = Engine("SWInstallPDUEngine", out container);

            engine.Install(null, false);
            Assert.Equal(new[] { "Printer Software" }, engine.InstalledPDUs);
            int lcid = container.Resolve<ILocalizationInfo>().LCID;
            // The LANG value comes from the localization LCID. The row is the msi name followed by
            // its arguments.
            Assert.Equal(new[] { "CalmelixSoftware.msi", "/qn LANG=" + lcid }, HostTable.Read("msi").Single());
            using (RegistryKey arp = Registry.LocalMachine.OpenSubKey(ArpKey))
            {
                Assert.Equal("Velvito Calmelix Printer Software", arp.GetValue("DisplayName"));
                Assert.Equal("Velvito", arp.GetValue("Publisher"));
                Assert.Equal("1.0.0.0", arp.GetValue("DisplayVersion"));
                Assert.EndsWith("Setup.exe /Uninstall", (string)arp.GetValue("UninstallString"));
            }

            // Uninstall must remove both the msi row and the ARP key.
            engine.Uninstall();
            Assert.Empty(HostTable.Read("msi"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(ArpKey));
        }

        [Fact]
        public void PrintuiErrorStopsTheDriverInstallAndCleanupRemovesThePreinstalledInf()
        {
            DIContainer container;
            InstallPDUEngine engine = Engine("DriverPDUEngine", out container);
            // A driver the INF does not list: printui answers ERROR_UNKNOWN_PRINTER_DRIVER.
            ((PrintDriverPDU)engine.PDUList.Single()).PrintDriverModelName = "Velvito Calmelix PCL 5";

            Assert.Equal(ReturnStatusType.SUCCESS, engine.PrepareToInstall());
            Assert.Equal(ReturnStatusType.GENERAL_ERROR, engine.Install(new Installer_NetworkPrinterPort { PortName = "IP_192.0.2.10" }, true));
            // The record shows the printui call with the model, the port and /f.
            Assert.Contains("PCL 5\" /r \"IP_192.0.2.10\" /f", Record());
            Assert.Contains("/q -> 1797", Record());
            Assert.Empty(engine.InstalledPDUs);
            Assert.Empty(HostTable.Read("printers"));

            // Cleanup removes the preinstalled package even though the install failed.
            engine.Cleanup();
            Assert.Empty(StoreInfs());
        }

        [Fact]
        public void DriverUninstallWarnsOfACopyWhosePackageIsGoneFromTheStoreAndGoesOn()
        {
            TestHost.NewHostState();
            // The INF path below is relative, so it depends on the current directory; that is why
            // the assembly turns off parallel runs.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            var difx = TestHost.Container.Resolve<IDifxHandler>();
            Assert.Equal(ReturnStatusType.SUCCESS, difx.DriverPackagePreInstall("x64/calmelix.inf", true));
            // The older store (DrvStore) keeps a copy, whose package is gone once the store's copy is uninstalled.
            string legacy = Directory.CreateDirectory(HostState.PathOf("System32/DrvStore/calmelix")).FullName;
            File.Copy("x64/calmelix.inf", Path.Combine(legacy, "calmelix.inf"));

            // The copy left in DrvStore only warns; the uninstall still returns SUCCESS and
            // empties the store.
            Assert.Equal(ReturnStatusType.SUCCESS, difx.DriverPackageUninstall(new List<string> { "calmelix.inf" }));
            Assert.Empty(StoreInfs());
        }

        [Fact]
        public void MsiexecErrorStopsTheSoftwareInstallBeforeItsArpEntry()
        {
            Registry.LocalMachine.DeleteSubKeyTree(ArpKey, false);
            DIContainer container;
            InstallPDUEngine engine = Engine("SWInstallPDUEngine", out container);
            PDUEngineActionItem msi = ((SWInstallPDU)engine.PDUList.Single()).InstallActions.First();
            // Only the first install action is changed, so msiexec fails on a file name that does
            // not exist.
            msi.MSIExecCommand = msi.MSIExecCommand.Replace("CalmelixSoftware.msi", "Missing.msi");

            engine.Install(null, false);
            Assert.Contains("Missing.msi\" /qn LANG=", Record());
            Assert.Contains("-> 1619", Record());
            Assert.Empty(engine.InstalledPDUs);
            Assert.Empty(HostTable.Read("msi"));
            // A failed msiexec must not leave an ARP entry.
            Assert.Null(Registry.LocalMachine.OpenSubKey(ArpKey));
        }
    }
}
