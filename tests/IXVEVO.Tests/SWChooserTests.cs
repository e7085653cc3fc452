using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using IXVEVO.App.SWChooser.Interfaces;
using IXVEVO.App.SWChooser.Startup;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.XMLSchemaObjects.CSI;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The SW chooser as its start on this machine builds it. AppStartup takes the SW chooser's
    /// single-instance mutex (a second Main in this process would exit it), so it runs once.
    /// </summary>
    public class SWChooserTests
    {
        /// <summary>
        /// Lazy's default mode runs Main only once, even if tests touch it from several threads.
        /// </summary>
        static readonly Lazy<AppStartup> s_startup = new Lazy<AppStartup>(() =>
        {
            var startup = new AppStartup();
            startup.ContainerInitializers.Add(new WindowsHost.WindowsHostInitializer());
            startup.Main(new string[0]);
            return startup;
        });

        static ISWChooserApp App { get { return s_startup.Value.Container.Resolve<ISWChooserApp>(); } }

        [Fact]
        public void WebPackOpensTheConfiguredLinkThenAsksForShutdown()
        {
            IDIContainer container = s_startup.Value.Container;
            // The container hands out the same args instance the startup parsed.
            Assert.Same(s_startup.Value.Args, container.Resolve<CmdLineArgs>());

            InstallerConfigXML cfg;
            using (Stream s = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallerConfig.xml")))
            {
                // The expected link comes from the shipped config file, not from the app's loaded
                // config.
                cfg = (InstallerConfigXML)new XmlSerializer(typeof(InstallerConfigXML)).Deserialize(s);
            }
            string link = container.Resolve<ILaunchActionItemResolver>()
                .ResolveUrl(cfg.cfgProductInfo.ProductLaunchActionItems.Single(i => i.Name == "Choose More Software Action"));

            var raised = new List<string>();
            EventHandler launched = (s, e) => raised.Add("WebPackLaunched");
            EventHandler shutdown = (s, e) => raised.Add("RequestShutdown");
            ISWChooserApp app = App;
            // The new state is made after the app exists but before the launch, so record.log
            // holds only this launch.
            string state = TestHost.NewHostState();
            // Both handlers are attached before the launch, so the order in which the two events
            // fire can be checked.
            app.WebPackLaunched += launched;
            app.RequestShutdown += shutdown;
            try
            {
                app.LaunchWebPack();
            }
            finally
            {
                app.WebPackLaunched -= launched;
                app.RequestShutdown -= shutdown;
            }

            Assert.Equal(new[] { "WebPackLaunched", "RequestShutdown" }, raised);
            // Exactly one line: the open of the resolved link.
            Assert.EndsWith(" open " + link, File.ReadAllLines(Path.Combine(state, "record.log")).Single());
        }

        [Fact]
        public void BonusPackWaitsForTheDisc()
        {
            ISWChooserApp app = App;
            // The bonus pack cannot launch here, so launching it must raise the wait-for-disc
            // event.
            Assert.False(app.SWChooserConfig.AppCanLaunchBonusPack);

            var waiting = new ManualResetEventSlim();
            EventHandler waitForCD = (s, e) => waiting.Set();
            app.BonusPackWaitForCDInsert += waitForCD;
            try
            {
                app.LaunchBonusPack();
                // 10 seconds at most for the event to be raised.
                Assert.True(waiting.Wait(10000));
            }
            finally
            {
                app.BonusPackWaitForCDInsert -= waitForCD;
            }
        }
    }
}
