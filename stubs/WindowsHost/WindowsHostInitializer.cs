// Stand-in Windows PC (not product code): registers the stand-ins in place of the product's
// real Windows classes. The starts on this machine add it after the product's registrations.
using IXVEVO.CommonTools.CSI;
using Unity.Lifetime;

namespace WindowsHost
{
    public class WindowsHostInitializer : IDIContainerInitializer
    {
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

            // SW chooser stand-ins
            container.RegisterType(typeof(IProcessStart), typeof(HostProcessStart));
            container.RegisterType(typeof(IWebLinkLauncher), typeof(HostWebLinkLauncher), new ContainerControlledLifetimeManager());
        }
    }
}
