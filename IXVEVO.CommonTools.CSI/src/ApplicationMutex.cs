using System;
using System.Threading;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Single-instance guard of a host: a second process with the same mutex name exits.
    /// </summary>
    public class ApplicationMutex : IApplicationMutex
    {
        public delegate void CreatedMutex(Mutex mutex, bool createdNew);

        /// <summary>
        /// Static so the mutex object stays referenced, and the name held, for the rest of the
        /// process.
        /// </summary>
        private static Mutex s_mutex;

        public string MutexName { get; set; }

        public void TestAndExit(ILogger logger)
        {
            bool created = false;
            try
            {
                s_mutex = new Mutex(true, MutexName, out created);
            }
            catch (Exception e)
            {
                logger.LogError("Exception creating the application mutex: " + e.Message, LogCat.AppStart);
            }

            // If the constructor threw, created is still false and the process exits just as a
            // second instance would.
            if (!created)
            {
                logger.LogError("Another instance of the application was detected. Exiting.", LogCat.AppStart);
                Environment.Exit(-1);
            }
        }
    }
}
