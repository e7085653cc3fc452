using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IXVEVO.CommonTools.CSI;
using IXVEVO.ConnectManager.CSI;
using IXVEVO.DeviceCommunication.CSI;
using IXVEVO.InstallConfig.CSI;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// Network discovery, the IP print path and the printer's Wi-Fi set-up through ConnectionManager
    /// as the installer's container builds it, with the stand-in PC: the printers of devices.txt, and
    /// a device on loopback serving LEDM XML. Each test takes a connection manager of its own.
    /// </summary>
    public class ConnectTests
    {
        /// <summary>
        /// Product model names joined with "|". For example, models "A" and "B" give "A|B".
        /// </summary>
        static string ModelFilter
        {
            get { return string.Join("|", TestHost.Container.Resolve<IInstallerConfig>().ProductInfo.Models.Select(m => m.DeviceModelName)); }
        }

        /// <summary>
        /// Initialize has to succeed before Startup. Each call resolves a manager of its own.
        /// </summary>
        static ConnectionManager StartedConnectionManager()
        {
            var connectionManager = TestHost.Container.Resolve<ConnectionManager>();
            Assert.Equal(ReturnStatusType.Success, connectionManager.Initialize());
            Assert.Equal(ReturnStatusType.Success, connectionManager.Startup(SdiSdkLoggingLevel.ReleaseLogging));
            return connectionManager;
        }

        static List<Installer_NetworkPrinter> Discover(IConnectionManager connectionManager, string address, DeviceDiscoveryType type)
        {
            using (var complete = new ManualResetEventSlim())
            {
                // The handler is attached before discovery starts, so a completion raised at once
                // is not missed.
                EventHandler onComplete = (sender, e) => complete.Set();
                connectionManager.NetworkDeviceDiscoveryComplete += onComplete;
                try
                {
                    Assert.Equal(ReturnStatusType.Started, connectionManager.StartDeviceDiscovery(ModelFilter, address, type));
                    // Wait returns false after 30 seconds without the event, which fails the test
                    // with this message.
                    Assert.True(complete.Wait(TimeSpan.FromSeconds(30)), "discovery complete event");
                }
                finally
                {
                    // Detached in finally, so a later discovery on the same manager cannot set an
                    // event that has already been disposed.
                    connectionManager.NetworkDeviceDiscoveryComplete -= onComplete;
                }
                Assert.True(connectionManager.IsDeviceDiscoveryDone);
                return connectionManager.GetDiscoveredDevices();
            }
        }

        [Fact]
        public void DiscoveryKeepsOnlyTheModelsOfTheProduct()
        {
            ConnectionManager connectionManager = StartedConnectionManager();

            List<Installer_NetworkPrinter> network = Discover(connectionManager, string.Empty, DeviceDiscoveryType.SNMP);
            // The order and addresses must match the printers of devices.txt in the host state the
            // tests start with.
            Assert.Equal(new[] { "192.0.2.10", "192.0.2.20", "192.0.2.21" }, network.Select(p => p.IPv4Address).ToArray());
            Assert.Empty(Discover(connectionManager, "192.0.2.50", DeviceDiscoveryType.IPv4));
        }

        [Fact]
        public void BuildIPPrintPathFailsWhenTheSpoolerCannotRun()
        {
            string state = TestHost.NewHostState();
            File.WriteAllText(Path.Combine(state, "services.txt"), "Spooler\tDisabled\n");
            ConnectionManager connectionManager = StartedConnectionManager();
            Installer_NetworkPrinter printer = Assert.Single(Discover(connectionManager, "calmelix201", DeviceDiscoveryType.Hostname));

            Assert.Equal(ReturnStatusType.FinishedFailError, connectionManager.BuildIPPrintPath(printer));

            // No ports.txt means the failed build created no port.
            Assert.False(File.Exists(Path.Combine(state, "ports.txt")));
            Assert.Null(connectionManager.CurrentNetworkPrinterPort);
        }

        [Fact]
        public void WirelessDataModelReadsTheDeviceAndAssociatesItWithTheChosenNetwork()
        {
            using (var device = new DeviceStandIn())
            {
                ConnectionManager connectionManager = StartedConnectionManager();
                connectionManager.PortForDeviceConfig = device.Address;

                Assert.True(connectionManager.DoesDeviceHaveWireless);
                Assert.False(connectionManager.IsEthernetCableConnected);
                Assert.Equal(ReturnStatusType.Success, connectionManager.TurnOnRadio());
                Installer_NetworkPrinter attributes = connectionManager.GetDeviceNetworkAttributes();
                Assert.Equal("192.0.2.10", attributes.IPv4Address);
                Assert.Equal("00:1B:3C:00:00:10", attributes.HardwareAddress);

                List<WiFiNetworkArchitecture> networks = connectionManager.GetDiscoveredWifiNetworks();
                // The SSIDs arrive base64-encoded and are expected decoded, in the order served.
                // Cafe, which has encryption NONE, is reported as unsupported.
                Assert.Equal(new[] { "HomeNet", "Cafe" }, networks.Select(n => n.AccessPointSSID).ToArray());
                Assert.Equal(WiFiEncryptionType.WPA2_PSK, networks[0].AccessPointEncryptionType);
                Assert.Equal(WiFiCompatibility.Supported, networks[0].AccessPointCompatibility);
                Assert.Equal(WiFiCompatibility.UnSupported, networks[1].AccessPointCompatibility);

                WiFiNetworkArchitecture chosen = networks[0];
                chosen.SetPassword("home-passphrase");
                Assert.Equal(ReturnStatusType.Success, connectionManager.AssociateWithANetwork(chosen));
                // Keyed by the tree name taken from the PUT request's path.
                string sent = device.Received["WifiNetworkAssociation"];
                Assert.Contains("<AccessPointSSID>HomeNet</AccessPointSSID>", sent);
                Assert.Contains("<AccessPointEncryptionType>WPA2PSK</AccessPointEncryptionType>", sent);
                Assert.Contains("<AccessPointPassPhrase>home-passphrase</AccessPointPassPhrase>", sent);
            }
        }

        [Fact]
        public void UninstallRemovesTheProductsUsbDevicesFromTheStandInPC()
        {
            string state = TestHost.NewHostState();
            // A device whose vendor ID is not the product's. It is the only line expected to
            // survive the uninstall. Each line holds an instance ID, a tab, then a hardware ID.
            string mouse = "USB\\VID_046D&PID_C52B\\6&11&0&2\tUSB\\VID_046D&PID_C52B&REV_1201";
            File.WriteAllLines(Path.Combine(state, "usb.txt"), new[]
            {
                "USB\\VID_F0E1&PID_0A02\\5&2A1B3C&0&1\tUSB\\VID_F0E1&PID_0A02&REV_0100",
                "USBPRINT\\VELVITOCALMELIX_20024B\\7&1C2D&0&USB001\tUSBPRINT\\VelvitoCalmelix_20024B",
                mouse,
            });
            ConnectionManager connectionManager = StartedConnectionManager();

            Assert.Equal(ReturnStatusType.FinishedSuccess, connectionManager.Uninstall());

            Assert.Equal(new[] { mouse }, File.ReadAllLines(Path.Combine(state, "usb.txt")));
            Assert.Contains("usb remove USBPRINT\\VELVITOCALMELIX_20024B\\7&1C2D&0&USB001", File.ReadAllText(Path.Combine(state, "record.log")));
        }

        [Fact]
        public void WsowSendsThePcsNetworkToTheDeviceAtItsSetupAddress()
        {
            // Each access point line holds SSID, authentication, cipher, frequency in kHz (2462000
            // is 2462 MHz), the PC's address on that network, and the information elements in hex.
            string state = PcOnHomeNet(SetupAccessPoint("Calmelix-Setup-100", "Calmelix 100"), "Neighbour\tWPAPSK\tTKIP\t2462000\t198.51.100.7");
            using (var device = new DeviceStandIn())
            {
                // Set only while the manager starts and cleared in finally, so later tests never
                // see the setup address.
                Environment.SetEnvironmentVariable("IXVEVO_DEVICE_SETUP_ADDRESS", device.Address);
                ConnectionManager connectionManager;
                try
                {
                    connectionManager = StartedConnectionManager();
                }
                finally
                {
                    Environment.SetEnvironmentVariable("IXVEVO_DEVICE_SETUP_ADDRESS", null);
                }
                // Gives the manager the product models that a setup access point's model is
                // matched against.
                connectionManager.Models = TestHost.Container.Resolve<IInstallerConfig>().ProductInfo.Models;

                Assert.True(connectionManager.IsWsowSupported());
                Assert.True(connectionManager.WsowPrerequisitesMet());
                Assert.Equal("Calmelix-Setup-100", connectionManager.WsowApFoundSsid);
                Assert.Equal("Calmelix 100", connectionManager.WsowApFound.ModelName);
                Assert.Equal(ReturnStatusType.Success, connectionManager.ListenForWsowEvents());
                Assert.True(connectionManager.DoWirelessSetupOfWireless());

                Assert.Equal("192.0.2.10", connectionManager.WsowDeviceNetworkAttributes.IPv4Address);
                Assert.Contains("<AccessPointSSID>HomeNet</AccessPointSSID>", device.Received["WifiNetworkAssociation"]);
                Assert.Contains("<AccessPointPassPhrase>home-passphrase</AccessPointPassPhrase>", device.Received["WifiNetworkAssociation"]);
                Assert.True(connectionManager.IsPcReconnectedToNetwork());
                // Record lines are "<timestamp> <text>", and the sortable timestamp holds no
                // space, so cutting at the first space leaves the text. The PC must join the setup
                // access point and then return to HomeNet.
                Assert.Equal(new[] { "wlan connect Calmelix-Setup-100 -> Calmelix-Setup-100", "wlan connect HomeNet -> HomeNet" },
                    File.ReadAllLines(Path.Combine(state, "record.log")).Select(l => l.Substring(l.IndexOf(' ') + 1)).Where(l => l.StartsWith("wlan ")).ToArray());
                // The PC ends up connected to HomeNet again, just as PcOnHomeNet left it.
                Assert.Equal("connected\tHomeNet\tHomeNet\n", File.ReadAllText(Path.Combine(state, "wlanstate.txt")));
            }
        }

        [Fact]
        public void WsowDoesNotOfferASetupAccessPointOfAnotherModel()
        {
            // The access point of the other model is listed first, so the test shows that the
            // first one in range is not simply taken.
            PcOnHomeNet(SetupAccessPoint("Calmelix-Setup-300", "Otherjet 300"), SetupAccessPoint("Calmelix-Setup-100", "Calmelix 100"));
            ConnectionManager connectionManager = StartedConnectionManager();
            connectionManager.Models = TestHost.Container.Resolve<IInstallerConfig>().ProductInfo.Models;

            Assert.True(connectionManager.WsowPrerequisitesMet());
            Assert.Equal("Calmelix-Setup-100", connectionManager.WsowApFoundSsid);
        }

        /// <summary>
        /// A stand-in PC on HomeNet (2.4 GHz, WPA2-Personal, its stored profile with the key), with the
        /// other access points in range (wlan.txt lines).
        /// </summary>
        static string PcOnHomeNet(params string[] accessPoints)
        {
            string state = TestHost.NewHostState();
            // HomeNet is always the first line, with its SSID element (ID 0). The profile below
            // carries its key in clear text.
            File.WriteAllLines(Path.Combine(state, "wlan.txt"), new[] { "HomeNet\tWPA2PSK\tAES\t2437000\t192.0.2.100\t" + Element(0, Hex("HomeNet")) }.Concat(accessPoints));
            Directory.CreateDirectory(Path.Combine(state, "wlanprofiles"));
            File.WriteAllText(Path.Combine(state, "wlanprofiles", "HomeNet.xml"), "<?xml version=\"1.0\"?><WLANProfile xmlns=\"http://www.microsoft.com/networking/WLAN/profile/v1\">"
                + "<name>HomeNet</name><SSIDConfig><SSID><name>HomeNet</name></SSID></SSIDConfig><connectionType>ESS</connectionType><MSM><security>"
                + "<authEncryption><authentication>WPA2PSK</authentication><encryption>AES</encryption><useOneX>false</useOneX></authEncryption>"
                + "<sharedKey><keyType>passPhrase</keyType><protected>false</protected><keyMaterial>home-passphrase</keyMaterial></sharedKey></security></MSM></WLANProfile>");
            File.WriteAllText(Path.Combine(state, "wlanstate.txt"), "connected\tHomeNet\tHomeNet\n");
            return state;
        }

        /// <summary>
        /// A printer's open set-up access point (the PC gets 192.168.223.10 there) whose vendor element
        /// (OUI 08-00-09) gives AWC version 1.0 and the model.
        /// </summary>
        static string SetupAccessPoint(string ssid, string model)
        {
            // Vendor element 221 holds OUI 080009, then record 1 with "0100" (version 1.0) and
            // record 3 with the model name.
            return ssid + "\topen\tnone\t2412000\t192.168.223.10\t" + Element(0, Hex(ssid)) + Element(221, "080009" + Element(1, "0100") + Element(3, Hex(model)));
        }

        /// <summary>An information element (or a vendor element's record): id, length, data, in hex.</summary>
        static string Element(int id, string hexData)
        {
            // The length is the data's byte count as two hex digits. For example, Element(1,
            // "0100") gives "01020100". Data over 255 bytes would produce a three-digit length.
            return id.ToString("x2") + (hexData.Length / 2).ToString("x2") + hexData;
        }

        static string Hex(string text)
        {
            // Upper-case hex of the ASCII bytes with the dashes removed. For example, "AB" gives
            // "4142".
            return BitConverter.ToString(Encoding.ASCII.GetBytes(text)).Replace("-", string.Empty);
        }

        /// <summary>
        /// A printer on loopback: its LEDM trees over HTTP, and the settings it is sent.
        /// </summary>
        sealed class DeviceStandIn : IDisposable
        {
            readonly HttpListener m_listener = new HttpListener();
            readonly Dictionary<string, string> m_trees = new Dictionary<string, string>
            {
                { "Adapter", "<Adapter><WirelessSupported>true</WirelessSupported><EthernetCableConnected>false</EthernetCableConnected>"
                    + "<AssociatedWithANetwork>false</AssociatedWithANetwork><HardwareAddress>00:1B:3C:00:00:10</HardwareAddress></Adapter>" },
                { "hpLedmIoConfigDyn", "<hpLedmIoConfigDyn><Ipv4Enabled>true</Ipv4Enabled><Ipv4Address>192.0.2.10</Ipv4Address>"
                    + "<Ipv6Enabled>false</Ipv6Enabled><CurrentHostname>calmelix100</CurrentHostname></hpLedmIoConfigDyn>" },
                { "WifiNetworks", "<WifiNetworks>" + Network("HomeNet", "WPA2PSK") + Network("Cafe", "NONE") + "</WifiNetworks>" },
            };

            public DeviceStandIn()
            {
                // Binding to port 0 lets the system choose a free port. The probe is stopped so
                // that HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Received = new Dictionary<string, string>();
                m_listener.Prefixes.Add("http://" + Address + "/");
                m_listener.Start();
                // A background thread, so it never keeps the test process alive.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Address { get; private set; }

            public Dictionary<string, string> Received { get; private set; }

            static string Network(string ssid, string encryption)
            {
                // The SSID is served base64-encoded from its UTF-8 bytes.
                return "<WifiNetwork><BSSID>02:00:00:00:00:01</BSSID><EncryptionType>" + encryption + "</EncryptionType>"
                    + "<SignalInfo><SignalStrength>4</SignalStrength></SignalInfo><SSID>"
                    + Convert.ToBase64String(Encoding.UTF8.GetBytes(ssid)) + "</SSID></WifiNetwork>";
            }

            void Serve()
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // GetContext throws once Dispose closes the listener, which ends the loop.
                        context = m_listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    // The tree is the last path segment without its extension: a path ending in
                    // "Adapter.xml" gives "Adapter".
                    string tree = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
                    string reply;
                    if (context.Request.HttpMethod == "PUT")
                    {
                        using (var reader = new StreamReader(context.Request.InputStream))
                        {
                            // Written from the serving thread and read from the test thread.
                            lock (Received) Received[tree] = reader.ReadToEnd();
                        }
                        reply = string.Empty;
                    }
                    else if (!m_trees.TryGetValue(tree, out reply))
                    {
                        // An unknown tree gets a 404 with an empty body.
                        context.Response.StatusCode = 404;
                        reply = string.Empty;
                    }
                    byte[] body = Encoding.UTF8.GetBytes(reply);
                    context.Response.ContentType = "text/xml";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                // Closing the listener makes the pending GetContext in Serve throw, which stops
                // the thread.
                m_listener.Close();
            }
        }
    }
}
