using System;
using System.Threading;

namespace IXVEVO.App.CSI
{
    class ApplicationMutex
    {
        private const String MUTEX_NAME = "hpcsiMutex";
        private static Mutex mutex = null;

        public ApplicationMutex()
        {
        }

        /// <summary>
        /// Test and exit if another instance of installer is running
        /// </summary>
        public void TestAndExit()
        {
            // IsAvailable also returns false when creating the mutex throws, so that failure exits
            // the same way as a second running copy.
            if (!IsAvailable())
            {
                LogToFile("Another instance of the installer was detected.");
                System.Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Check mutex availability
        /// </summary>
        /// <returns>true if mutex is not owned by anyone</returns>
        bool IsAvailable()
        {
            bool created = false;
            try
            {
                // With initiallyOwned set to true, created is true only when this call made the
                // named mutex, and this process then owns it. It stays in a static field for the
                // life of the process.
                mutex = new Mutex(true, MUTEX_NAME, out created);
            }
            catch (Exception e)
            {
                LogToFile("Exception in ApplicationMutex:IsAvailabe()" + e.Message.ToString());
                if (mutex != null)
                {
                    try
                    {
                        mutex.ReleaseMutex();
                    }
                    catch
                    {
                        LogToFile("Exception in ApplicationMutex:IsAvailabe()" + e.Message.ToString());
                    }
                }
            }
            return created;
        }

        //Duplicating the logging functionality as part of CommonTools to write to the file directly because the init() of AppStart depends
        //on the mutex being available and this is not enough to build whole logger
        void LogToFile(String str)
        {
            Guid id = System.Guid.NewGuid();
            // A new GUID on every call puts each message in its own file in the temp folder.
            String tempPath = System.IO.Path.GetTempPath() + "hpbcsiInstaller_" + id.ToString() + ".log";
            String dateStamp = System.DateTime.Now.ToShortDateString();
            String timeStamp = System.DateTime.Now.ToShortTimeString();
            using (System.IO.StreamWriter file_stream = new System.IO.StreamWriter(tempPath, true))
            {
                file_stream.WriteLine(dateStamp + " " + timeStamp + " " + str);
            }
        }
    }
}
