using System.ServiceProcess;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// All delays are in milliseconds, and each call waits through them before returning. Large
    /// delays therefore stall the caller. MakeSureServiceIsRunning restarts a service that is
    /// already running, while StartService only starts a stopped one.
    /// </summary>
    public interface IServiceManipulator
    {
        /// <summary>
        /// Restarts windows service if already running else starts it. All actions performed in a serial manner.
        /// </summary>
        /// <param name="serviceName">Name of windows service</param>
        /// <param name="statusDelay">Time to wait between stop\start check (in milliseconds)</param>
        /// <param name="restartDelay">Time to wait between service restart actions (in milliseconds)</param>
        /// <returns>Returns true if successful.</returns>
        bool MakeSureServiceIsRunning(string serviceName, int statusDelay, int restartDelay);

        /// <summary>
        /// Restart windows service.
        /// </summary>
        /// <param name="serviceName">Name of windows service</param>
        /// <param name="statusDelay">Time to wait between stop\start check (in milliseconds)</param>
        /// <param name="restartDelay">Time to wait between service restart actions (in milliseconds)</param>
        /// <returns>Returns true if successful.</returns>
        bool RestartService(string serviceName, int statusDelay, int restartDelay);

        /// <summary>
        /// Stops windows service.
        /// </summary>
        /// <param name="serviceName">Name of windows service</param>
        /// <param name="statusDelay">Time to wait between stop\start check (in milliseconds)</param>
        /// <param name="restartDelay">Time to wait between service restart actions (in milliseconds)</param>
        /// <returns>Returns true if successful.</returns>
        bool StopService(string serviceName, int statusDelay, int restartDelay);

        /// <summary>
        /// Starts windows service if already running else starts it.
        /// </summary>
        /// <param name="serviceName">Name of windows service</param>
        /// <param name="statusDelay">Time to wait between stop\start check (in milliseconds)</param>
        /// <param name="restartDelay">Time to wait between service restart actions (in milliseconds)</param>
        /// <returns>Returns true if successful.</returns>
        bool StartService(string serviceName, int statusDelay, int restartDelay);

        /// <summary>
        /// Modifies windows service startup mode to startupMode; (combines "sc.exe config SERVICENAME start=demand" command and "sc.exe config SERVICENAME start=auto" command).
        /// </summary>
        /// <param name="serviceName">Name of windows service</param>
        /// <param name="startupMode">Modification mode - Automatic\Manual provided using ServiceStartMode enumeration</param>
        /// <returns>Returns true if successful.</returns>
        bool ModifyStartupMode(string serviceName, ServiceStartMode startupMode);

        /// <summary>
        /// Modifies windows service configuration to Automatic and starts this service (If stopped).
        /// </summary>
        /// <param name="serviceName">Name of windows service</param>
        /// <returns>Returns true if successful.</returns>
        bool MakeServiceAutomaticAndStarted(string serviceName);

        /// <summary>
        /// Reports whether the named service is running at the time of the call.
        /// </summary>
        bool CheckForRunningService(string serviceName);
    }
}
