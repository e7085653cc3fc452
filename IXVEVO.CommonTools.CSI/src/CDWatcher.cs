/*
 * Reports compact disc insertions and removals through WMI modification events on logical disks of
 * drive type 5 in root\CIMV2, polled every PollingInterval seconds. Start builds and starts a
 * ManagementEventWatcher whose handler reads the changed disk's VolumeName: a value raises
 * Inserted, and null raises Removed. Both events use lock-free subscription, so handlers can be
 * added or removed while WMI threads raise them. Stop pauses the watcher and Dispose releases it.
 */
using System;
using System.Management;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// This class watches WMI for a cdrom volume being 
    /// inserted or removed
    /// </summary>
    public class CDWatcher : ICDWatcher, IDisposable
    {
        private ILogger m_logger = null;
        private ManagementEventWatcher m_watcher;
        private EventHandler m_inserted;
        private EventHandler m_removed;
        /// <summary>
        /// Seconds between WMI polls. Start reads it only when building the query, so a change
        /// takes effect on the next Start.
        /// </summary>
        private int m_pollingInterval = 1;

        public CDWatcher( ILogger logger)
        {
            this.PollingInterval = 1;
            m_logger = logger;
        }

        public int PollingInterval
        {
            get { return m_pollingInterval; }
            set { m_pollingInterval = value; }
        }

        public void Start()
        {
            m_logger.LogInfo("CDWatcher starting", LogCat.InstallTools);
            // Calling Start again stops the running watcher before the field is replaced with a
            // new one.
            if (m_watcher != null)
            {
                this.Stop();
            }

            ConnectionOptions opts = new ConnectionOptions();
            opts.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope( @"root\CIMV2", opts);

            try
            {
                var query = new WqlEventQuery();
                // A drive's Win32_LogicalDisk instance exists whether or not a disc is present, so
                // inserting or ejecting media shows up as a modification of that instance.
                query.EventClassName = "__InstanceModificationEvent";

                // Sets the WITHIN interval. WMI polls for changes at this period, so with the
                // default of 1 a disc change is reported up to about a second late.
                query.WithinInterval = new TimeSpan(0, 0, this.PollingInterval);

                // DriveType 5 is the Win32_LogicalDisk code for compact disc drives, so WMI
                // filters out all other drive kinds.
                query.Condition = @"TargetInstance ISA 'Win32_LogicalDisk' and TargetInstance.DriveType = 5";

                m_watcher = new ManagementEventWatcher(scope, query);
                m_watcher.EventArrived += new EventArrivedEventHandler(this.onWatcherEventArrived);
                m_watcher.Start();
                m_logger.LogInfo("CDWatcher started", LogCat.InstallTools);
            }
            catch (Exception e)
            {
                m_logger.LogError(e, LogCat.InstallTools);
                throw e;
            }
        }

        /// <summary>
        /// Runs on a thread owned by WMI, not on the thread that called Start, so Inserted and
        /// Removed handlers are invoked on that thread.
        /// </summary>
        private void onWatcherEventArrived(object sender, EventArrivedEventArgs e)
        {
            PropertyData pd = e.NewEvent.Properties["TargetInstance"];
            if (pd != null)
            {
                ManagementBaseObject mbo = pd.Value as ManagementBaseObject;
                if (mbo != null)
                {

                    // A null VolumeName is treated as an empty drive, and anything else as
                    // inserted media.
                    if (mbo.Properties["VolumeName"].Value != null)
                    {
                        if (this.m_inserted != null)
                        {
                            m_inserted(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        //removed
                        if (this.m_removed != null)
                        {
                            m_removed(this, EventArgs.Empty);
                        }

                    }
               }
            }

        }

        public void Stop()
        {
            if (m_watcher != null)
                m_watcher.Stop();
        }

        /// <summary>
        /// Adds without a lock. It combines value with a snapshot of m_inserted and publishes the
        /// result with CompareExchange. If another thread changed the field in between, the
        /// exchange fails and the loop retries with the newer list.
        /// </summary>
        public event EventHandler Inserted           {
            add { 
                EventHandler handler2;               
                EventHandler list = m_inserted;       
                do
                {
                    handler2 = list;                  
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler2, value);   
                    list = System.Threading.Interlocked.CompareExchange(ref m_inserted, handler3, handler2);  
                }
                while (!ReferenceEquals(list, handler2));
            }
            remove { 
              EventHandler handler2; 
                EventHandler list = m_inserted; 
                do {
                    handler2 = list;
                    // Delegate.Remove returns the list unchanged when value is not subscribed, and
                    // returns null once the last handler is removed.
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler2, value);  
                    list = System.Threading.Interlocked.CompareExchange(ref m_inserted, handler3, handler2);
                }
                while (!ReferenceEquals(list, handler2));
            }
        }
        public event EventHandler Removed
        {
            add{ 
                EventHandler handler2;
                EventHandler list = m_removed;
                do
                {
                    handler2 = list;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    list = System.Threading.Interlocked.CompareExchange(ref m_removed, handler3, handler2);
                }
                while (!ReferenceEquals(list, handler2));
            }
            remove { 
                EventHandler handler2;
                EventHandler list = m_removed;
                do
                {
                    handler2 = list;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    list = System.Threading.Interlocked.CompareExchange(ref m_removed, handler3, handler2);
                }
                while (!ReferenceEquals(list, handler2));
            }
        }
        
        #region IDisposable Members and cleanup and all of teh goodies - 
        ~CDWatcher()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Nulls the field after disposing, so a second Dispose does nothing and a later Start
        /// creates a new watcher.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_watcher != null)
                {
                    m_watcher.Dispose();
                    m_watcher = null;
                }
            }
        }

        #endregion
    }
}
