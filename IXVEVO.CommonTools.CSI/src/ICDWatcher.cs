/*
 * Between Start and Stop, raises Inserted and Removed events, checking at a settable
 * PollingInterval.
 */
using System;

namespace IXVEVO.CommonTools.CSI
{
    public interface ICDWatcher
    {
        int PollingInterval { get; set; }

        void Start();
        void Stop();

        event EventHandler Inserted;
        event EventHandler Removed;
    }
}
