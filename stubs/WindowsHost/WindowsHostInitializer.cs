// Stand-in Windows PC (not product code): registers the stand-ins in place of the product's
// real Windows classes. The starts on this machine add it after the product's registrations.
// The stand-in PC is Windows 7 SP1 (6.1.7601, Service Pack 1): Environment.OSVersion reads so from
// the first initializer made, and the kernel32 stand-in's GetVersionExW says the same.
using System;
using System.Reflection;
using IXVEVO.CommonTools.CSI;
using Unity.Lifetime;

namespace WindowsHost
{
    public class WindowsHostInitializer : IDIContainerInitializer
    {
        // Mono keeps Environment.OSVersion in a private static field; its Platform stays, as
        // Windows Forms picks its X11 driver by it.
        static WindowsHostInitializer()
        {
            ConstructorInfo create = typeof(OperatingSystem).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(PlatformID), typeof(Version), typeof(string) }, null);
            typeof(Environment).GetField("os", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null,
                create.Invoke(new object[] { Environment.OSVersion.Platform, new Version(6, 1, 7601, 65536), "Service Pack 1" }));
        }

        public void Initialize(IDIContainer container)
        {
            // PDU stand-ins
            container.RegisterType(typeof(IServiceManipulator), typeof(HostServiceManipulator));
            container.RegisterType(typeof(ISystemPrinterProperties), typeof(HostSystemPrinterProperties));
            container.RegisterType(typeof(IPortMarshaller), typeof(HostPortMarshaller));
            container.RegisterType(typeof(IXVEVO.PDUObjects.CSI.IPrintUIAPI), typeof(HostPrintUI));
            container.RegisterType(typeof(IXVEVO.PDUObjects.CSI.IDifxHandler), typeof(HostDifxHandler));
            container.RegisterType(typeof(IMSIExecWrapper), typeof(MSIExecWrapper),
                new Unity.Injection.InjectionConstructor(typeof(ILogger), typeof(HostMsiExec), typeof(IUserErrors)));
            // Mono's registry (used as it is) starts empty; Windows has the ARP key.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall").Close();

            // Connection stand-ins
            container.RegisterType(typeof(IXVEVO.ConnectManager.CSI.ISdiSdk), typeof(HostSdiSdk));
            container.RegisterType(typeof(INetworkIPChecker), typeof(HostNetworkIPChecker));
            container.RegisterType(typeof(IDeviceSwitchMarshaller), typeof(HostDeviceSwitch));

            // SW chooser stand-ins
            container.RegisterType(typeof(IProcessStart), typeof(HostProcessStart));
            container.RegisterType(typeof(IWebLinkLauncher), typeof(HostWebLinkLauncher), new ContainerControlledLifetimeManager());
        }
    }
}
