using System;
using System.IO;
using IXVEVO.CommonTools.CSI;
using Unity.Lifetime;
using Xunit;

namespace IXVEVO.Tests
{
    public class CommonToolsTests
    {
        /// <summary>
        /// One logger serves every test in the class, so LoggedLineIsInTheLogFile reads lines that
        /// other tests may also have written.
        /// </summary>
        static readonly ILogger Logger = new LoggerProvider().GetLogger(new CmdLineArgs(new string[0]));

        /// <summary>
        /// Builds the parameters from the given arguments and initializes them. With no arguments,
        /// as in the last assertion below, UI falls back to GUI.
        /// </summary>
        static InstallerParams Parse(params string[] args)
        {
            var installerParams = new InstallerParams(Logger, new CmdLineArgs(args));
            installerParams.Initialize(true);
            return installerParams;
        }

        [Fact]
        public void CommandLineIsReadOverTheXmlParamsFile()
        {
            // Mixes the syntaxes that are accepted: a key with "=", a bare switch after "-", a
            // value after ":" in single quotes that are stripped, and a key that is not a defined
            // option.
            var installerParams = Parse("/UI=Silent", "-USB", "/IPv4:'10.1.2.3'", "/Custom=x");

            Assert.True(installerParams.IsInitialized);
            // Option names are matched regardless of case: "ui" finds the value given as "UI".
            Assert.Equal("Silent", installerParams.GetOption("ui"));
            Assert.True(installerParams.CheckOption("USB"));
            Assert.Equal("10.1.2.3", installerParams.GetOption("IPv4"));
            Assert.Equal("x", installerParams.GetOption("Custom"));
            Assert.False(installerParams.CheckOption("AcceptEULA"));
            // An option that is unset or unknown reads as an empty string, not null.
            Assert.Equal(string.Empty, installerParams.GetOption("HostName"));
            Assert.Equal(string.Empty, installerParams.GetOption("NotAnOption"));
            Assert.Contains("AcceptEULA\t", installerParams.GetUsage);
            Assert.Contains("Valid Options:GUI, Silent", installerParams.GetUsage);
            Assert.Equal("GUI", Parse().GetOption("UI"));
        }

        [Fact]
        public void LoggedLineIsInTheLogFile()
        {
            // The GUID makes the line unique, so a log left over from an earlier run cannot
            // satisfy the assertions.
            string marker = "marker-" + Guid.NewGuid();
            Logger.LogInfo(marker, LogCat.Test);
            Logger.InstallReportInfo(marker + "-report");

            string log = File.ReadAllText(Path.Combine(Path.GetTempPath(), "jalrevioInstaller.log"));
            // The logger puts the calling class and method in front of the message.
            Assert.Contains("CommonToolsTests.LoggedLineIsInTheLogFile(): " + marker, log);
            Assert.Contains("InstallReport: " + marker + "-report", log);
        }

        [Fact]
        public void ContainerResolvesNamedAndSingletonRegistrations()
        {
            var args = new CmdLineArgs(new[] { "/UI=Silent" });
            IDIContainer container = new DIContainerProvider().GetContainer(Logger, args);
            container.RegisterInstance(typeof(ILogger), Logger);
            container.RegisterType(typeof(IUserInterface), typeof(EmptyUI), "SILENT");
            // With ContainerControlledLifetimeManager every resolve gives the same instance, so
            // the Initialize call below is visible through the later resolve.
            container.RegisterType(typeof(IInstallerParams), typeof(InstallerParams), null, new ContainerControlledLifetimeManager());

            Assert.IsType<EmptyUI>(container.Resolve<IUserInterface>("SILENT"));
            // The CmdLineArgs passed to GetContainer come back as that same instance.
            Assert.Same(args, container.Resolve<CmdLineArgs>());
            var first = container.Resolve<IInstallerParams>();
            Assert.Same(first, container.Resolve<IInstallerParams>());
            first.Initialize(true);
            Assert.Equal("Silent", container.Resolve<IInstallerParams>().GetOption("UI"));
        }
    }
}
