using System;
using System.IO;
using System.Linq;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The silent jobs, each a run of the installer on a fresh stand-in PC, with the shipped config
    /// and the devices file beside the program. The install data is kept in the PC's state folder.
    /// </summary>
    public class SilentInstallTests
    {
        const string Driver = "Velvito Calmelix PCL 6";
        const string Software = "CalmelixSoftware.msi";

        /// <summary>
        /// Set at the start of each test. xUnit makes a new class instance per test, so it never
        /// carries over.
        /// </summary>
        string m_state;

        int Silent(params string[] args)
        {
            string config = Path.Combine(m_state, "InstallerConfig.xml");
            // The copied config puts install data in the state folder, so InstallData() finds it
            // and each fresh state starts with none.
            File.WriteAllText(config, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallerConfig.xml"))
                .Replace("%ProgramData%/IXVEVO/InstallData", Path.Combine(m_state, "InstallData")));
            // Silent UI first, then the test's arguments, with the config file last.
            return TestHost.RunInstaller(new[] { "/UI=Silent" }.Concat(args).Concat(new[] { "/InstallerConfigFileName=" + config }).ToArray());
        }

        string Table(string name)
        {
            string path = Path.Combine(m_state, name + ".txt");
            // A table never written reads as empty, so "nothing installed" asserts work on a fresh
            // state.
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        /// <summary>The installer's log, which a run under this test writes to the state folder ($TMPDIR).</summary>
        string Log()
        {
            return File.ReadAllText(Path.Combine(m_state, "jalrevioInstaller.log"));
        }

        string InstallData()
        {
            string path = Path.Combine(m_state, "InstallData", "InstallDataCALMELIX01.xml");
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>
        /// Host name, hardware address and IPv6 lead to a port named after the found device's IPv4
        /// address.
        /// </summary>
        [Theory]
        [InlineData("/IPv4=192.0.2.10", "IP_192.0.2.10")]
        [InlineData("/HostName=calmelix201.lab.example", "IP_192.0.2.21")]
        [InlineData("/HardwareAddress=00-1B-3C-00-00-20", "IP_192.0.2.20")]
        [InlineData("/IPv6=2001:db8::10", "IP_192.0.2.10")]
        public void NetworkInstallLeavesDriverPortQueueAndSoftware(string address, string port)
        {
            m_state = TestHost.NewHostState();

            Assert.Equal(0, Silent("/AcceptEULA", address));

            Assert.Contains(Driver, Table("drivers"));
            Assert.Contains(port, Table("ports"));
            Assert.Contains(Driver + "\t" + port, Table("printers"));
            Assert.Contains(Software, Table("msi"));
            Assert.Contains("<PrinterPortName>" + port + "</PrinterPortName>", InstallData());
            Assert.Contains("<PrinterFriendlyName>" + Driver + "</PrinterFriendlyName>", InstallData());
        }

        [Fact]
        public void InvalidAddressEndsWithFour()
        {
            m_state = TestHost.NewHostState();

            // 300 is out of range for an octet. Both bad addresses end with exit code 4.
            Assert.Equal(4, Silent("/AcceptEULA", "/IPv4=192.0.2.300"));
            // A hardware address of three bytes is rejected the same way.
            Assert.Equal(4, Silent("/AcceptEULA", "/HardwareAddress=00:1B:3C"));
            Assert.Equal(string.Empty, Table("printers"));
        }

        [Theory]
        [InlineData("/IPv4=192.0.2.99")]
        [InlineData("/IPv4=192.0.2.50")]
        public void AddressWithoutAPrinterOfTheProductFails(string address)
        {
            m_state = TestHost.NewHostState();

            // Exit code 1, with no printer queue and no install data written.
            Assert.Equal(1, Silent("/AcceptEULA", address));
            Assert.Equal(string.Empty, Table("printers"));
            Assert.Null(InstallData());
        }

        [Fact]
        public void UsbPreinstallsTheDriver()
        {
            m_state = TestHost.NewHostState();

            Assert.Equal(0, Silent("/AcceptEULA", "/USB"));

            // The driver is pre-installed; its queue comes when the printer is plugged in.
            Assert.Contains("difx preinstall", File.ReadAllText(Path.Combine(m_state, "record.log")));
            // USB leaves no queue and no IP port; those wait for the printer to be plugged in.
            Assert.Equal(string.Empty, Table("printers"));
            Assert.DoesNotContain("IP_", Table("ports"));
            Assert.Contains(Software, Table("msi"));
            Assert.Contains("<ConnectionType>USB</ConnectionType>", InstallData());
        }

        [Fact]
        public void AcceptedEulaWithNeitherUsbNorAnAddressFailsForTheMissingConnectionType()
        {
            m_state = TestHost.NewHostState();

            Assert.Equal(1, Silent("/AcceptEULA"));
            Assert.Contains("missing connectiontype", Log());
        }

        [Fact]
        public void InstallWithoutAcceptEulaFailsBeforeReadingTheAddress()
        {
            m_state = TestHost.NewHostState();

            // Without /AcceptEULA the run fails before the address is read, so the log has neither
            // the IPv4 line nor the connection-type error.
            Assert.Equal(1, Silent("/IPv4=192.0.2.10"));
            Assert.DoesNotContain("IPv4: 192.0.2.10", Log());
            Assert.DoesNotContain("missing connectiontype", Log());
            Assert.Equal(string.Empty, Table("ports"));
        }

        [Fact]
        public void UninstallRemovesWhatTheInstallsOfTwoPrintersLeft()
        {
            m_state = TestHost.NewHostState();
            Assert.Equal(0, Silent("/AcceptEULA", "/IPv4=192.0.2.20"));
            // A second printer on the same driver. One uninstall below must remove what both
            // installs left.
            Assert.Equal(0, Silent("/AcceptEULA", "/IPv4=192.0.2.10"));
            Assert.Contains(Driver + "\tIP_192.0.2.10", Table("printers"));

            Assert.Equal(0, Silent("/Uninstall"));

            Assert.DoesNotContain(Driver, Table("drivers"));
            Assert.Equal(string.Empty, Table("printers").Trim());
            Assert.Equal(string.Empty, Table("ports").Trim());
            Assert.DoesNotContain(Software, Table("msi"));
            Assert.Null(InstallData());
        }
    }
}
