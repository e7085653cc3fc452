/*
 * Wraps System.Diagnostics.Process behind IProcessStart so callers run a child process in fixed
 * steps: Setup, then Start, then read output or wait, then read the exit code or stop it. The
 * string-based Setup overloads build a ProcessStartInfo with hidden windows and redirected output
 * and error streams. Setup(ProcessStartInfo) takes the caller's settings unchanged. The Process,
 * the PSI property and a pending error-stream read are held between calls, so each Setup replaces
 * the previous process object. GetOutput and GetError cooperate through m_errorTask, so both
 * redirected pipes are drained without the child blocking.
 */
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXVEVO.CommonTools.CSI
{
    public class ProcessStart : IProcessStart
    {
        private Process m_process;
        private ILogger m_logger;
        /// <summary>
        /// Holds a pending read of standard error, started by GetOutput and consumed by GetError.
        /// Start clears it for each new run.
        /// </summary>
        private Task<string> m_errorTask;
        /// <summary>
        /// Start uses whatever this holds, so changes made after Setup, such as WorkingDirectory,
        /// take effect at Start.
        /// </summary>
        public ProcessStartInfo PSI { get; set; }


        public ProcessStart(ILogger logger)
        {
            m_logger = logger;
        }


        /// <summary>
        /// Initialize process information prior to calling Start.
        /// </summary>
        /// <param name="processName"></param>
        /// <param name="arguments"></param>
        public void Setup(string processName, string arguments)
        {   m_logger.LogInfo("ProcessStart ProcessName: " + processName, LogCat.ProcessStart);
            m_logger.LogInfo("ProcessStart Arguments: " + arguments, LogCat.ProcessStart);
            // Each Setup call creates a new Process and discards the previous one.
            m_process = new Process();
            PSI = new ProcessStartInfo(processName);
            PSI.Arguments = arguments;
            PSI.RedirectStandardOutput = true;
            PSI.WindowStyle = ProcessWindowStyle.Hidden;
            // .NET requires UseShellExecute to be false before standard output and standard error
            // can be redirected.
            PSI.UseShellExecute = false;
            PSI.CreateNoWindow = true;
            PSI.RedirectStandardError = true;
            PSI.RedirectStandardOutput = true;
        }

        public void Setup(string workingStartUpDir, string processName, string arguments)
        {   if ((workingStartUpDir != null) && (workingStartUpDir != ""))
            {
                m_logger.LogInfo("ProcessStart Workingdir/Startup Dir: " + workingStartUpDir, LogCat.ProcessStart);
                Setup( System.IO.Path.Combine(workingStartUpDir, processName), arguments);
                PSI.WorkingDirectory = workingStartUpDir;
            }
            else
            {
                Setup(processName, arguments);
            }
        }

        /// <summary>
        /// Initialize process information prior to calling Start.
        /// </summary>
        /// <param name="psi"></param>
        public void Setup(ProcessStartInfo psi)
        {
            m_logger.LogInfo("ProcessStart Setup with process start info", LogCat.ProcessStart);
            m_process = new Process();
            // The caller's settings are used as they are, with no redirection forced, so GetOutput
            // and GetError work only if the caller enabled redirection.
            PSI = psi;
        }

        /// <summary>
        /// Start (without waiting)
        /// 
        /// Call Setup function first.
        /// </summary>
        public void Start()
        {
            // This check runs before m_process is touched, so starting without any Setup fails
            // with this message.
            if (PSI == null) throw new System.ApplicationException("Process Start Info not initialized (need to run setup before Start).");
            m_process.StartInfo = PSI;
            // Clears a task left over from an earlier run, so GetOutput starts a fresh read of the
            // new process's error stream.
            m_errorTask = null;
            m_process.Start();
        }

        public string GetOutput()
        {
            // The error read starts asynchronously before the blocking output read, so both pipes
            // drain. Reading only one could hang while the child waits on a full buffer in the
            // other.
            if (m_errorTask == null && m_process.StartInfo.RedirectStandardError)
            {
                m_errorTask = m_process.StandardError.ReadToEndAsync();
            }
            return m_process.StandardOutput.ReadToEnd();
        }

        public string GetError()
        {
            if (m_errorTask != null)
            {
                // Result blocks until the error stream is closed, normally when the process exits.
                string error = m_errorTask.Result;
                // Replacing the task with a completed empty one makes later calls return ""
                // instead of rereading a stream already consumed.
                m_errorTask = Task.FromResult(string.Empty);
                return error;
            }
            // Reached only when GetOutput has not started a read, so the error stream is read
            // synchronously here.
            return m_process.StandardError.ReadToEnd();
        }

        /// <summary>
        /// Wait for completion, with infinite time out
        /// </summary>
        public void WaitForCompletion()
        {
            m_process.WaitForExit();
        }


        /// <summary>
        /// Wait for completion, with specified time out
        /// </summary>
        public void WaitForCompletion(int milliseconds)
        {
            // The bool from WaitForExit is dropped; check HasExited afterwards to learn whether
            // the timeout expired.
            m_process.WaitForExit(milliseconds);
        }


        /// <summary>
        /// Throws if the process is still running, so call WaitForCompletion or check HasExited
        /// first.
        /// </summary>
        public int GetReturnValue()
        {
            if (m_process.HasExited)
            {   
                m_logger.LogInfo("ProcessStart ExitCode: " + m_process.ExitCode, LogCat.ProcessStart);

                return m_process.ExitCode;
            }
            else
            {   m_logger.LogError("ProcessStart throwing exception; return value requested, but process has not exited",  LogCat.ProcessStart);

                throw new System.ApplicationException("Request for return value, but process has not exited.");
            }
        }

        public bool HasExited()
        {
            return m_process.HasExited;
        }

        /// <summary>
        /// Try to close the main window first, then kill the process if it is still running.
        /// </summary>
        public bool StopProcess()
        {
            if (!m_process.HasExited)
            {
                m_logger.LogInfo("Request to Stop Process, Process has not exited. Attempting to Close Main Window.", LogCat.ProcessStart);
                // CloseMainWindow returns false when the process has no main window, and in that
                // case the code goes straight to the kill step.
                if (m_process.CloseMainWindow())
                {
                    m_logger.LogInfo("Request to Stop Process, Close Main Window successfully called.", LogCat.ProcessStart);
                    m_process.WaitForExit(4000);
                }
            }

            if (!m_process.HasExited)
            {
                m_logger.LogInfo("Request to Stop Process, Process has not exited. Attempting to Kill.", LogCat.ProcessStart);
                m_process.Kill();
                // Each stage waits at most 4,000 ms, so StopProcess can take about 8 seconds in
                // total before it reports.
                m_process.WaitForExit(4000);
            }

            m_logger.LogInfo("Stop Process returning " + m_process.HasExited, LogCat.ProcessStart);
            // True means the process ended, whether from closing the window, from Kill or on its
            // own.
            return m_process.HasExited;
        }

    }
}
