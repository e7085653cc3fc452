using System;
using System.IO;
using System.Linq;
using IXVEVO.App.PostInstall;
using IXVEVO.App.PostInstall.Startup;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The post-install step as its start on this machine runs it, with the example config of
    /// stubs/PostInstallStart: two automatic commands that append "ran NAME ARGS" to record.log, the
    /// second being the web-services opt-in item. Each run takes its own single-instance mutex name,
    /// since a second Main under the same name would exit this process.
    /// </summary>
    public class PostInstallTests
    {
        static readonly string s_examples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Examples");

        [Fact]
        public void NetworkInstallRunsBothAutomaticItemsInOrderAndPassesTheOptInChoice()
        {
            Assert.Equal(new[] { "ran PrinterSetupCheck", "ran WebServicesOptIn -OptInDecision=OptInVAS" },
                RunPostInstall(Path.Combine(s_examples, "InstallData.Network.xml")));
        }

        [Fact]
        public void UsbInstallDropsTheOptInItem()
        {
            Assert.Equal(new[] { "ran PrinterSetupCheck" }, RunPostInstall(Path.Combine(s_examples, "InstallData.USB.xml")));
        }

        [Theory]
        [InlineData("NoOptIn", "ran WebServicesOptIn")]
        [InlineData("Declined", null)]
        public void TheRecordedOptInSelectionDecidesTheOptInItem(string selection, string optInLine)
        {
            string installData = Path.Combine(Path.GetTempPath(), "ixvevo-installdata-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(installData, File.ReadAllText(Path.Combine(s_examples, "InstallData.Network.xml"))
                .Replace(">ClientSoftwareOptIn<", ">" + selection + "<"));

            string[] expected = optInLine == null ? new[] { "ran PrinterSetupCheck" } : new[] { "ran PrinterSetupCheck", optInLine };
            Assert.Equal(expected, RunPostInstall(installData));
        }

        [Fact]
        public void ACommandLaunchedAgainGetsItsInstallDataParametersOnce()
        {
            string[] record = RunPostInstall(Path.Combine(s_examples, "InstallData.Network.xml"), startup =>
            {
                var manager = startup.Container.Resolve<IPostInstallManager>();
                var item = manager.AutomaticLaunchActionItems[0];
                item.CommandAppendInstallDataParams = true;
                manager.LaunchItem(item, false, true);
                manager.LaunchItem(item, false, true);
            });

            Assert.StartsWith("ran PrinterSetupCheck -ConnectionType=", record[2]);
            Assert.Equal(record[2], record[3]);
        }

        /// <summary>
        /// Runs the post-install step on the install data, then the given launches; returns the
        /// record of the commands it ran.
        /// </summary>
        static string[] RunPostInstall(string installData, Action<AppStartup> launchAfterwards = null)
        {
            // The commands write to a folder of their own, named in the config; the process-wide
            // IXVEVO_HOST_STATE is left to the tests that read the stand-in PC's record.
            string state = Path.Combine(Path.GetTempPath(), "ixvevo-postinstall-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(state);
            string config = Path.Combine(state, "PostInstallConfig.xml");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(s_examples, "PostInstallConfig.xml"))
                .Replace("${IXVEVO_HOST_STATE:-/tmp/ixvevo-host}", state));

            var startup = new AppStartup();
            startup.AppMutex.MutexName = Guid.NewGuid().ToString("B");
            startup.ContainerInitializers.Add(new WindowsHost.WindowsHostInitializer());
            startup.Main(new[] { "-installData=" + installData, "-InstallerConfigFileName=" + config });
            launchAfterwards?.Invoke(startup);

            string record = Path.Combine(state, "record.log");
            return File.Exists(record) ? File.ReadAllLines(record).Select(l => l.TrimEnd()).ToArray() : new string[0];
        }
    }
}
