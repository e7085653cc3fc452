/*
 * Declares what callers need from a PDU engine: its name and type ID, the PDU list it loads, step
 * counts per install phase, and the call that fills that list.
 */
using IXVEVO.CommonTools.CSI;
using System;
using System.Collections.Generic;

namespace IXVEVO.PDUObjects.CSI
{
    public interface IPDUEngine
    {
        /// <summary>
        /// True only after activation found PDUs matching this engine.
        /// </summary>
        bool IsPDUListInitialized { get; }

        string PDUEngineName { get; set; }

        Guid PDUTypeID { get; set; }

        string DateCode { get; set; }

        List<PDU> PDUList { get; }

        string PrintDriverModelName { get; }

        string PrinterFriendlyName { get; set; }

        int NumStepsPrepareToInstall { get; }

        int NumStepsInstall { get; }

        int NumStepsCleanup { get; }

        int NumStepsUninstall { get; }

        ReturnStatusType ActivatePDUsForThisEngine();

        bool IncludeToolbar { get; set; }

        List<string> InstalledPDUs { get; set; }

    }
}
