using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.ConnectManager.CSI
{
    /// <summary>
    /// Network printers: discovery, address checks and the IP print path, over the SDI SDK.
    /// </summary>
    public interface INetworkConnectEngine
    {
        event EventHandler StatusEvent;
        event EventHandler NetworkDeviceDiscoveryComplete;

        Installer_NetworkPrinterPort CurrentPrinterPort { get; set; }
        bool IsFireWallEnabled { get; }
        bool IsIPv4Available { get; }
        bool IsIPv6Available { get; }
        bool IsDeviceDiscoveryDone { get; }
        int DeviceDiscoveryPercentComplete { get; }

        ReturnStatusType SdiSdkStartup(bool openFwApplicationException);
        ReturnStatusType SdiSdkShutdown(bool closeFwApplicationException);
        ReturnStatusType SdiSdkSetLoggingLevel(SdiSdkLoggingLevel loggingLevel);
        ReturnStatusType StartDeviceDiscovery(string searchString, string inputString, DeviceDiscoveryType discoveryType);
        ReturnStatusType StopDeviceDiscovery();
        List<Installer_NetworkPrinter> GetDiscoveredDevices();
        ReturnStatusType GetIPv6Addresses(Installer_NetworkPrinter networkDevice);
        Installer_NetworkPrinter SearchForMatchingDevice(int numberOfRetries, Installer_NetworkPrinter networkDevice, string searchString, WsowApInfo wsowApFound);
        bool IsValidIPAddress(string ipAddress);
        bool IsValidIPv6Address(string ipv6Address);
        bool IsValidIPHostname(string hostname);
        bool IsValidMACAddress(string macAddress);
        string GetIPV4FromIPv6(string ipv6Address);
        ReturnStatusType BuildIPPrintPath(Installer_NetworkPrinter networkDevice);
        Installer_NetworkPrinter RetrieveDomainNameFromDiscoveredDevice(Installer_NetworkPrinter discoveredDevice);
    }
}
