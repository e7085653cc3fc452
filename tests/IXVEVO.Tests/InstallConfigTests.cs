using System;
using System.IO;
using System.Linq;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.InstallTools.CSI;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// Most tests resolve from the shared TestHost.Container. The install-data test builds a child
    /// container, so the path it sets stays out of the shared config.
    /// </summary>
    public class InstallConfigTests
    {
        /// <summary>
        /// Built from an empty command line, so no logging option from the test runner's arguments
        /// reaches it.
        /// </summary>
        static readonly ILogger Logger = new LoggerProvider().GetLogger(new CmdLineArgs(new string[0]));

        /// <summary>Answers the admin check as this test needs; the process itself runs as root.</summary>
        class Elevation : IElevationTools
        {
            readonly bool m_admin;
            public Elevation(bool admin) { m_admin = admin; }
            public bool IsElevated() { return m_admin; }
            public bool IsElevatedAndAdministrator() { return m_admin; }
        }

        [Fact]
        public void ShippedConfigLoadsAndKeepsOrDropsItemsByTheirConditions()
        {
            var config = TestHost.Container.Resolve<IInstallerConfig>();
            var checker = TestHost.Container.Resolve<IConditionChecker>();
            // The checker's architecture must match the runtime's own answer, because the expected
            // finish-event and INF names below are picked from is64.
            bool is64 = checker.OSArchitecture == SystemArchitectureType.ARCH64BIT;
            Assert.Equal(Environment.Is64BitOperatingSystem, is64);
            // This host is a workstation, so the items marked NotIf="IsServerOS" must stay in the
            // config.
            Assert.False(checker.EvaluateExpression("IsServerOS"));

            Assert.Equal("Velvito Calmelix", config.ProductInfo.ProductName);
            Assert.Equal(2, config.ProductInfo.Models.Count);
            Assert.Equal(new[] { DeviceConnectionType.USB, DeviceConnectionType.WIREDNETWORK }, config.ConnectionItems.Select(c => c.ConnectionType).ToArray());
            Assert.Equal(300, config.InstallationInfo.PnPThreadTimeOutSeconds);
            Assert.Equal(new[] { "IsWindowsXP" }, config.SystemCheckConditions.BlockCondtions.Select(c => c.Name));
            // The product's launch items add the language, so the languages were set before them.
            Assert.Contains("&h_lang=", config.ProductInfo.PimButtonLaunchActionItems.Single().URL);

            // If="IsOS64Bit" / If="IsOS32Bit" and NotIf="IsOS64Bit"
            Assert.Equal(is64 ? @"Global\CalmelixFinish64" : @"Global\CalmelixFinish32", config.ProductInfo.CoInstallerFinishEventName);
            // Single throws on zero or several items with this name. The cast fails if the item
            // carries another elements type.
            var driver = (InstallablePDUElements)config.PDUItems.Single(p => p.Name == "Print Driver").PDUElements;
            Assert.Equal(is64 ? "x64/calmelix.inf" : "x86/calmelix.inf", driver.InstallDriverInfFileName);
            // The preload list holds exactly the chosen INF and no INF for the other architecture.
            Assert.Equal(new[] { driver.InstallDriverInfFileName }, driver.PreloadDriverInfFileNames);
            // NotIf="IsServerOS" on a workstation
            Assert.Equal(new[] { "Support", "Tools" }, config.NavPageItems.Select(p => p.Name));
            Assert.Contains(config.PDUItems, p => p.Name == "Printer Software");
            // The agree page's EULA, privacy and internet-usage links show these files' text.
            var info = config.InstallationInfo;
            foreach (var item in new[] { info.EulaLaunchItem, info.PrivacyInfoLaunchItem, info.InternetInfoLaunchItem })
            {
                // Trim makes a whitespace-only file count as empty. ReadAllText throws if the file
                // named by the item is missing.
                Assert.NotEmpty(File.ReadAllText(item.FileName).Trim());
            }
        }

        [Fact]
        public void InstallDataWrittenForOneInstallIsReadBack()
        {
            // A config of its own whose install data goes to a fresh folder.
            var container = new DIContainer(TestHost.Container.UnityContainer.CreateChildContainer());
            // Both types are registered in the child with one instance each, so the config whose
            // prefix is set below is the one the install data resolved afterwards uses.
            container.RegisterType(typeof(IConditionChecker), typeof(ConditionChecker), null, new ContainerControlledLifetimeManager());
            container.RegisterType(typeof(IInstallerConfig), typeof(InstallerConfig), null, new ContainerControlledLifetimeManager());
            // A GUID in "N" format is 32 hex digits with no hyphens, so each run gets a folder of
            // its own.
            string folder = Path.Combine(Path.GetTempPath(), "ixvevo-test-" + Guid.NewGuid().ToString("N"));
            // This must be set before IInstallData is first resolved, since the file name checked
            // next is built under this folder.
            container.Resolve<IInstallerConfig>().InstallationInfo.InstallDataPathPrefix = folder;

            var written = container.Resolve<IInstallData>();
            Assert.Equal(Path.Combine(folder, "InstallDataCALMELIX01.xml"), written.InstallDataFileName);
            written.WebServicesOptInSelection = OptInModelType.EwsOptIn;
            written.PrinterPortName = "CALMELIX_NET_1";
            // Two installs are recorded. The USB one is written last, so it is the "last install"
            // read back below.
            written.CreateData(DeviceConnectionType.WiredNetwork, new Installer_NetworkPrinter { HostName = "calmelix-200", HardwareAddress = "00:11:22:33:44:55" }, null, "Calmelix 200");
            written.PrinterPortName = "CALMELIX_USB_1";
            written.CreateData(DeviceConnectionType.USB, null, "USB001", "Calmelix 100");

            var read = container.Resolve<IInstallData>();
            Assert.True(read.SetupReadData(written.InstallDataFileName));
            Assert.Equal(DeviceConnectionType.USB, read.GetLastInstallConnectionType());
            Assert.Equal("Calmelix 100", read.GetLastInstallPrinterFriendlyName());
            Assert.Equal("USB001", read.GetLastInstallUSBPrinterPort());
            Assert.Equal(OptInModelType.EwsOptIn, read.GetLastInstallWebServicesOptInSelection());
            // Port names come back newest first: the USB port, then the network port.
            Assert.Equal(new[] { "CALMELIX_USB_1", "CALMELIX_NET_1" }, read.GetAllPrinterPortNames());
            Directory.Delete(folder, true);
        }

        [Fact]
        public void BlockConditionBlocksAndMissingAdminRightsRefuseUnlessSkipped()
        {
            // Loading the config registers its system conditions with the checker.
            TestHost.Container.Resolve<IInstallerConfig>();
            var checker = TestHost.Container.Resolve<IConditionChecker>();
            // admin drives both elevation answers, block is the one block expression, and args
            // form the command line the params read.
            Func<bool, string, string[], IUserErrors, bool> isBlocked = (admin, block, args, userErrors) =>
            {
                var installerParams = new InstallerParams(Logger, new CmdLineArgs(args));
                installerParams.Initialize(true);
                var manager = new SystemChecksManager(Logger, checker, userErrors, new Elevation(admin), installerParams);
                // Replaces whatever block list the manager had with this single item.
                manager.BlockCondtions = new[] { new SystemCheckConditionItem { Name = block, ErrorMessage = "Blocked here." } }.ToList();
                return manager.IsCurrentSystemBlocked();
            };
            Func<IUserErrors> newErrors = () => new UserErrors(Logger, TestHost.Container.Resolve<IStringLookup>());

            var errors = newErrors();
            // This machine has the minimum memory and is not a server, so the expression holds and
            // its message is recorded.
            Assert.True(isBlocked(true, "HasMinimumMemory and !IsServerOS", new string[0], errors));
            Assert.Contains("Blocked here.", errors.GetErrorStrings());

            errors = newErrors();
            // The block expression is false and the user is admin, so nothing blocks and no error
            // is recorded.
            Assert.False(isBlocked(true, "!HasMinimumMemory", new string[0], errors));
            Assert.False(errors.IsUserErrorPresent);

            errors = newErrors();
            // Same expression without admin rights: the admin check alone blocks and records a
            // user error.
            Assert.True(isBlocked(false, "!HasMinimumMemory", new string[0], errors));
            Assert.True(errors.IsUserErrorPresent);

            // /skipAdminCheck removes the admin refusal, so the same case is not blocked.
            Assert.False(isBlocked(false, "!HasMinimumMemory", new[] { "/skipAdminCheck" }, newErrors()));
        }

        [Fact]
        public void ConditionItemHoldsOnlyWhenEverySetFieldHolds()
        {
            var checker = TestHost.Container.Resolve<IConditionChecker>();
            // Reading the exact total makes MinRAM a sharp bound: equal holds, one byte more
            // fails.
            ulong memory = new Kernel32Marshaller().TotalPhysicalMemory();
            Assert.True(checker.EvaluateCondition(new SystemConditionItem { MinRAM = memory }));
            Assert.False(checker.EvaluateCondition(new SystemConditionItem { MinRAM = memory + 1 }));
            // One set field that does not match fails the whole item, even though MinRAM holds.
            Assert.False(checker.EvaluateCondition(new SystemConditionItem { MinRAM = memory, CurrentOSVersionProductType = 3 }));
            Assert.True(checker.EvaluateCondition(new SystemConditionItem { MinRAM = memory, CurrentArchitecture = checker.OSArchitecture }));
        }

        /// <summary>
        /// Parentheses group as written. In row 3, a=false makes "a and (...)" false though b, c
        /// and d are true. In row 5, a=true gives !(true) or false = false.
        /// </summary>
        [Theory]
        [InlineData("a or (b)", false, true, false, false, true)]
        [InlineData("a and !(b)", true, false, false, false, true)]
        [InlineData("a and (b and c or d)", false, true, true, true, false)]
        [InlineData("!(a) and b", true, false, false, false, false)]
        [InlineData("!(a or (b and !c)) or d", true, false, true, false, false)]
        public void ExpressionsGroupAsWritten(string expression, bool a, bool b, bool c, bool d, bool expected)
        {
            var evaluator = new ExpressionEvaluator();
            evaluator.SetCondition("a", a);
            evaluator.SetCondition("b", b);
            evaluator.SetCondition("c", c);
            evaluator.SetCondition("d", d);
            Assert.Equal(expected, evaluator.Evaluate(expression));
        }

        [Fact]
        public void TrailingOperatorIsAnInvalidExpression()
        {
            var evaluator = new ExpressionEvaluator();
            evaluator.SetCondition("a", true);
            // An incomplete expression throws rather than evaluating to false.
            Assert.Throws<ApplicationException>(() => evaluator.Evaluate("a and"));
        }
    }
}
