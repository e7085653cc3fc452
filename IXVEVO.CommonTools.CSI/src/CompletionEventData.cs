using System;

namespace IXVEVO.CommonTools.CSI
{

    /// <summary>
    /// Event payload. Status and EventType stay writable after construction, so handlers can change
    /// them.
    /// </summary>
    public class CompletionEventData : EventArgs
    {
        #region Fields
        private ReturnStatusType m_status;
        private StatusEventType m_eventType; 
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for a Install Finished Event Arguments Class
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="status"></param>
        public CompletionEventData(StatusEventType eventType , ReturnStatusType status)
        {
            this.m_status = status;
            this.m_eventType = eventType;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or Sets the status of the Install when finished
        /// </summary>
        public ReturnStatusType Status { get { return m_status; } set { m_status = value; } }

        /// <summary>
        /// Gets or Sets the revent type of the install finished event
        /// </summary>
        public StatusEventType EventType { get { return m_eventType; } set { m_eventType = value; } }

        /// <summary>
        /// Null unless set, and not included in ToString.
        /// </summary>
        public string CompletionEventMessage { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Override the ToString() method to return some useful data, mostly for logger messages
        /// </summary>
        public override string ToString()
        {
            // Ends with CRLF, so consecutive log entries stay on separate lines.
            return "Completion Event: " + this.m_eventType.ToString() + ": " + this.m_status.ToString() + "\r\n";
        }
         
        #endregion
    }
}
