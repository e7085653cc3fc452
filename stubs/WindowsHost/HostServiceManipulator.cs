// Stand-in Windows PC (not product code): the Service Control Manager, for IServiceManipulator
// (ServiceManipulator). A service's state (Running, Stopped or Disabled) is its entry in
// services.txt; a service with no entry is running, as the spooler is on a Windows PC.
using System.ServiceProcess;
using IXVEVO.CommonTools.CSI;

namespace WindowsHost
{
    public class HostServiceManipulator : IServiceManipulator
    {
        public static string State(string serviceName)
        {
            string[] entry = HostTable.Find("services", serviceName);
            return entry == null ? "Running" : entry[1];
        }

        private static bool Set(string serviceName, string state, string action)
        {
            HostTable.Put("services", serviceName, state);
            HostState.Record("service " + serviceName + " " + action);
            return true;
        }

        public bool MakeSureServiceIsRunning(string serviceName, int statusDelay, int restartDelay)
        {
            return StartService(serviceName, statusDelay, restartDelay);
        }

        public bool RestartService(string serviceName, int statusDelay, int restartDelay)
        {
            return State(serviceName) != "Disabled" && Set(serviceName, "Running", "restart");
        }

        public bool StopService(string serviceName, int statusDelay, int restartDelay)
        {
            return State(serviceName) != "Running" || Set(serviceName, "Stopped", "stop");
        }

        public bool StartService(string serviceName, int statusDelay, int restartDelay)
        {
            string state = State(serviceName);
            return state == "Running" || (state == "Stopped" && Set(serviceName, "Running", "start"));
        }

        public bool ModifyStartupMode(string serviceName, ServiceStartMode startupMode)
        {
            string state = State(serviceName);
            if (startupMode == ServiceStartMode.Disabled)
            {
                return Set(serviceName, "Disabled", "disabled");
            }
            return state != "Disabled" || Set(serviceName, "Stopped", "enabled");
        }

        public bool MakeServiceAutomaticAndStarted(string serviceName)
        {
            return ModifyStartupMode(serviceName, ServiceStartMode.Automatic) && StartService(serviceName, 30, 10);
        }

        public bool CheckForRunningService(string serviceName)
        {
            return State(serviceName) == "Running";
        }
    }
}
