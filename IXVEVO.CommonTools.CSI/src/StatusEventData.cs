/*
 * Event arguments that carry one status report: its event type, message, result, criticality,
 * engine and PDU names, priority and step progress. The two short constructors fill in fixed
 * defaults. The full constructor takes each value as given. The two ToString forms turn the report
 * into a single line for logging or display. Every field is exposed through a plain get/set
 * property, so handlers can change the data after the event is raised.
 */
using System;
using System.Text;

namespace IXVEVO.CommonTools.CSI
{
    public class StatusEventData : EventArgs
    {
        private StatusEventType m_eventType;
        private string m_text;
        private bool m_isCritical;
        private ReturnStatusType m_currentStatus;
        private string m_pduEngineName;
        private string m_pduName;
        /// <summary>
        /// None of the constructors assign this field, so it stays null until set, and neither
        /// ToString includes it.
        /// </summary>
        private string m_connectionEngineName;
        private int m_priority;
        private int m_currentStep;
        private int m_numberOfSteps;

        /// <summary>
        /// Defaults: GeneralEvent, "Default Status", Unknown status, not critical, empty names,
        /// priority and steps 0.
        /// </summary>
        public StatusEventData()
        {
            EventType = StatusEventType.GeneralEvent;
            Text = "Default Status";
            CurrentStatus = ReturnStatusType.Unknown;
            IsCritical = false;
            PDUEngineName = string.Empty;
            PDUName = string.Empty;
            Priority = 0;
            CurrentStep = 0;
            NumberOfSteps = 0;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor, except for the chosen event type.
        /// </summary>
        public StatusEventData(StatusEventType eventType)
        {
            EventType = eventType;
            Text = "Default Status";
            CurrentStatus = ReturnStatusType.Unknown;
            IsCritical = false;
            PDUEngineName = string.Empty;
            PDUName = string.Empty;
            Priority = 0;
            CurrentStep = 0;
            NumberOfSteps = 0;
        }

        /// <summary>
        /// Values are stored as given with no checks, so null names or a step past numberOfSteps
        /// pass through unchanged.
        /// </summary>
        public StatusEventData(StatusEventType eventType, string text, ReturnStatusType currentStatus, bool isCritical, 
                            string pduEngineName, string pduName, int priority, int currentStep, int numberOfSteps)
        {
            EventType = eventType;
            Text = text;
            CurrentStatus = currentStatus;
            IsCritical = isCritical;
            PDUEngineName = pduEngineName;
            PDUName = pduName;
            Priority = priority;
            CurrentStep = currentStep;
            NumberOfSteps = numberOfSteps;
        }
            
        public StatusEventType EventType
        {
            get { return m_eventType; }
            set { m_eventType = value; }
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public bool IsCritical
        {
            get { return m_isCritical; }
            set { m_isCritical = value; }
        }

        public ReturnStatusType CurrentStatus
        {
            get { return m_currentStatus; }
            set { m_currentStatus = value; }
        }

        public string PDUEngineName
        {
            get { return m_pduEngineName; }
            set { m_pduEngineName = value; }
        }

        public string PDUName
        {
            get { return m_pduName; }
            set { m_pduName = value; }
        }

        public string ConnectionEngineName
        {
            get { return m_connectionEngineName; }
            set { m_connectionEngineName = value; }
        }

        public int Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        public int CurrentStep
        {
            get { return m_currentStep; }
            set { m_currentStep = value; }
        }

        public int NumberOfSteps
        {
            get { return m_numberOfSteps; }
            set { m_numberOfSteps = value; }
        }

        /// <summary>
        /// Example: Text "Copying", Unknown, GeneralEvent, names "E" and "P", not critical,
        /// priority 0, step 2 of 5 gives "Status Event: Copying - Unknown - GeneralEvent - E - P -
        /// False - 0 -  step 2 of 5" plus CRLF; note the double space before "step".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("Status Event: ");
            // A null Text or name appends nothing, leaving two separators side by side.
            sb.Append(Text).Append(" - ")
            .Append(CurrentStatus.ToString()).Append(" - ")
            .Append(EventType.ToString()).Append(" - ")
            .Append(PDUEngineName).Append(" - ")
            .Append(PDUName).Append(" - ")
            .Append(IsCritical.ToString()).Append(" - ")
            .Append(Priority.ToString()).Append(" - ")
            .Append(" step ")
            .Append(CurrentStep.ToString())
            .Append(" of ")
            .Append(NumberOfSteps)
            .Append("\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// The same values as above, without the "Status Event: " prefix and with bare "-"
        /// separators except after IsCritical; the example above becomes
        /// "Copying-Unknown-GeneralEvent-E-P-False - 0- step 2 of 5" plus CRLF.
        /// </summary>
        public string ToString(bool quiet)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Text).Append("-")
                .Append(CurrentStatus.ToString()).Append("-")
                .Append(EventType.ToString()).Append("-")
                .Append(PDUEngineName).Append("-")
                .Append(PDUName).Append("-")
                .Append(IsCritical.ToString()).Append(" - ")
                .Append(Priority.ToString()).Append("-")
                .Append(" step ")
                .Append(CurrentStep.ToString())
                .Append(" of ")
                .Append(NumberOfSteps)
                .Append("\r\n");

            return sb.ToString();
        }
        
    }
}
