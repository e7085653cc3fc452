using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Windows service control through ServiceController. The callers pass (30, 10) for "30 tries,
    /// 10 seconds each", so a wait lasts up to statusDelay * restartDelay seconds.
    /// MakeSureServiceIsRunning starts a service that is not running and leaves a running one as it
    /// is, as its callers expect at each install phase.
    /// </summary>
    public class ServiceManipulator : IServiceManipulator
    {
        private readonly ILogger m_logger;

        public ServiceManipulator(ILogger logger)
        {
            m_logger = logger;
        }

        public bool MakeSureServiceIsRunning(string serviceName, int statusDelay, int restartDelay)
        {
            // A service that is already Running is not touched, and the wait then succeeds at
            // once.
            return StartService(serviceName, statusDelay, restartDelay);
        }

        public bool RestartService(string serviceName, int statusDelay, int restartDelay)
        {
            // Start is skipped when the service did not reach Stopped in time.
            return StopService(serviceName, statusDelay, restartDelay) && StartService(serviceName, statusDelay, restartDelay);
        }

        public bool StopService(string serviceName, int statusDelay, int restartDelay)
        {
            return Control(serviceName, sc =>
            {
                // A service that is already stopping is not sent Stop again; only the wait runs.
                if (sc.Status != ServiceControllerStatus.Stopped && sc.Status != ServiceControllerStatus.StopPending)
                {
                    sc.Stop();
                }
                return WaitFor(sc, ServiceControllerStatus.Stopped, statusDelay, restartDelay);
            });
        }

        public bool StartService(string serviceName, int statusDelay, int restartDelay)
        {
            return Control(serviceName, sc =>
            {
                // Only a Stopped service is started. A Paused one is not resumed, so its wait for
                // Running times out.
                if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    sc.Start();
                }
                return WaitFor(sc, ServiceControllerStatus.Running, statusDelay, restartDelay);
            });
        }

        public bool ModifyStartupMode(string serviceName, ServiceStartMode startupMode)
        {
            // Any mode other than Automatic or Disabled, such as Manual, maps to demand.
            string mode = startupMode == ServiceStartMode.Automatic ? "auto" : startupMode == ServiceStartMode.Disabled ? "disabled" : "demand";
            return Control(serviceName, sc =>
            {
                // sc.exe needs the space after "start=". A nonzero exit code makes the result
                // false.
                var psi = new ProcessStartInfo("sc.exe", "config \"" + serviceName + "\" start= " + mode) { UseShellExecute = false, CreateNoWindow = true };
                using (Process process = Process.Start(psi))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            });
        }

        public bool MakeServiceAutomaticAndStarted(string serviceName)
        {
            // Waits up to 30 * 10 = 300 seconds for Running.
            return ModifyStartupMode(serviceName, ServiceStartMode.Automatic) && StartService(serviceName, 30, 10);
        }

        public bool CheckForRunningService(string serviceName)
        {
            return Control(serviceName, sc => sc.Status == ServiceControllerStatus.Running);
        }

        private static bool WaitFor(ServiceController sc, ServiceControllerStatus status, int tries, int seconds)
        {
            try
            {
                // Both factors are floored at 1, so (30, 10) gives 300 seconds and (0, 0) gives 1
                // second.
                sc.WaitForStatus(status, TimeSpan.FromSeconds((double)Math.Max(tries, 1) * Math.Max(seconds, 1)));
                return true;
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
        }

        private bool Control(string serviceName, Func<ServiceController, bool> action)
        {
            // Any exception is logged and returned as false. This includes Status throwing for a
            // service that does not exist.
            try
            {
                using (var sc = new ServiceController(serviceName))
                {
                    bool result = action(sc);
                    m_logger.LogInfo("Service " + serviceName + ": " + sc.Status + ", returning " + result, LogCat.InstallTools);
                    return result;
                }
            }
            catch (Exception e)
            {
                m_logger.LogError("Service " + serviceName + ": " + e.Message, LogCat.InstallTools);
                return false;
            }
        }
    }
}
