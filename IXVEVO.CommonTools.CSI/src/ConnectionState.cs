using System;

namespace IXVEVO.CommonTools.CSI
{
#if CONNECTION_STATUS_FLAGS_INT
    /// <summary>
    /// Supports a bitwise operand {&}. 
    /// 
    /// Enum states are like: 1,2,4,8,16,32,64,128,...
    /// </summary>
    [Flags]
    public enum ConnectionStatusType
    { 
        /// <summary>
        /// No flags set. CheckState rejects it, since ANDing with 0 can never be above 0.
        /// </summary>
        Zero = 0,
        
        /// <summary>
        /// Represents if the current state is not connected to EWS by either USB or Wireless, or both
        /// </summary>
        Offline = 1,
        
        /// <summary>
        /// Represents if the current state is connected to EWS via USB
        /// </summary>
        UsbConnected = 2,

        /// <summary>
        /// Represents if the current state is connected to EWS via a Wireless connection
        /// </summary>
        Wireless = 4,

        /// <summary>
        /// Represents if the current status is that we are attempting to connect to the printer.
        /// </summary>
        Connecting = 8
    }
#endif

    /// <summary>
    /// Supports a bitwise operand {&}. 
    /// 
    /// Enum states are like: 1,2,4,8,16,32,64,128,...
    /// </summary>
    [Flags]
    public enum InternetStatusType
    { 
        Zero = 0,

        /// <summary>
        /// Represents if the current state is connected to the internet
        /// </summary>
        Connected = 1
    }
   
    public class ConnectionState : IConnectionState
    {
        #region private fields
        private ILogger m_logger;
        /// <summary>
        /// Starts at Zero, so every CheckState returns false until a state is added or set.
        /// </summary>
        private ConnectionStatusType m_state = ConnectionStatusType.Zero; 
        #endregion

        #region constructors
        public ConnectionState( ILogger logger )
        {
            this.m_logger = logger;
        } 
        #endregion
        
        #region Implements IConnectionState
        
        /// <summary>
        /// Override the ToString() function to return the current WirelessState in an easier to read text format
        /// </summary>
        public override string ToString()
        {
            // Offline plus UsbConnected prints "Offline, UsbConnected 3".
            return m_state + " " +  m_state.ToString("d");
        }

        /// <summary>
        /// Checks if a the current state matches the input state.
        /// </summary>
        /// <param name="state">The state to check against</param>
        /// <returns>If the bitwise check passed</returns>
        public bool CheckState( ConnectionStatusType state )
        {
            m_logger.LogInfo("CurrentState: (" + m_state + ") - CheckState: " + state, LogCat.InstallManager);
            if ( state == ConnectionStatusType.Zero )
            {
                throw new ArgumentOutOfRangeException("We should never check against Zero - it is Never true. (WirelessState.Zero)");
            }

            // True if any bit overlaps. With state 3, checking UsbConnected|Wireless (6) is true
            // because 3 & 6 = 2.
            return ((Int64) m_state & (Int64) state) > 0;
        }

        /// <summary>
        /// Adds an additional state to the current state's bit based on a Bit-wise OR
        /// </summary>
        /// <param name="state"></param>
        public void AddState(ConnectionStatusType state)
        {
            m_logger.LogInfo("CurrentState: (" + m_state + ") - AddState: " + state, LogCat.InstallManager);
            // Adding a flag already present leaves the state unchanged.
            m_state = m_state | state;
        }
        /// <summary>
        /// Removes a potentially pre-existing state from the current state's bit by using a Bit-wise complement of the
        /// state being removed, and using a bit-wise AND. This will keep all existing states, except for the state
        /// being removed.
        /// </summary>
        /// <param name="state"></param>
        public void RemoveState( ConnectionStatusType state )
        {
            m_logger.LogInfo("CurrentState: (" + m_state + ") - RemoveState: " + state, LogCat.InstallManager);
            // Removing Wireless from 7 gives 7 & ~4 = 3. Removing an absent flag changes nothing.
            m_state = (ConnectionStatusType)((Int64)m_state & ~((Int64)state));
        }
        /// <summary>
        /// Replaces the originalState with the newState
        /// </summary>
        /// <param name="originalState"></param>
        /// <param name="newState"></param>
        public void ReplaceState(ConnectionStatusType originalState, ConnectionStatusType newState)
        {
            m_logger.LogInfo("CurrentState: (" + m_state + ") - Replace: " + originalState + " - With New: " + newState, LogCat.InstallManager);
            // Throws only when the two share a bit. Offline to UsbConnected passes; UsbConnected
            // to UsbConnected|Wireless throws.
            if(((Int64)originalState & (Int64)newState) > 0)
            {
                throw new System.ApplicationException("Original state and new state cannot be the same");
            }
            // Clears only originalState's bits. If they were not set, the call simply adds
            // newState.
            m_state = (ConnectionStatusType)((Int64)m_state & ~((Int64)originalState));
            m_state = m_state | newState;
        }
        /// <summary>
        /// Sets the state to a completely new value - overwrite the existing state
        /// </summary>
        /// <param name="state"></param>
        public void SetState( ConnectionStatusType state )
        {
            m_logger.LogInfo("CurrentState: (" + m_state + ") - SetState: " + state, LogCat.InstallManager);
            // Overwrites every flag. Zero is accepted here, unlike in CheckState.
            m_state = state;
        } 
        #endregion
    }
}
