/*
 * Queries Windows Management Instrumentation for installed printers and their print jobs, and
 * cancels a printer's queued jobs. The printer list property and the three lookup methods each
 * call Initialize first. Initialize reruns the Win32_Printer query and replaces the shared
 * m_printerCollection, so every call sees the printers present at that moment. A failed query
 * leaves that collection null, which the callers turn into an empty list or a null result. Lookups
 * wrap each printer in its own try, so one unreadable printer is logged and skipped instead of
 * ending the loop. CancelAllPrintJobs first asks GetPrintJobsCollection whether the printer has
 * pending jobs, then runs its own escaped query for that single printer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Management;


namespace IXVEVO.CommonTools.CSI
{
   /// <summary>
   /// returns info about printers installed on the system.
   /// </summary>
   public class SystemPrinterProperties : ISystemPrinterProperties
   {
      #region Constructor
      /// <summary>
      /// Constructor.
      /// </summary>
      public SystemPrinterProperties(ILogger logger)
      {
         m_logger = logger;
      }
      #endregion


      #region Public Properties
      /// <summary>
      /// List of all printers that are installed.
      /// </summary>
      public List<string> InstalledPrinters
      {
         get
         {
            // Re-queries the printers on every read; if the query failed the collection is null
            // and an empty list comes back.
            Initialize();
            List<string> printerList = new List<string>();
            if (m_printerCollection == null)
            {
               return printerList;
            }

            try
            {
               // An error while enumerating stops the loop but keeps the names gathered so far,
               // because the list is returned after the outer catch.
               foreach (ManagementObject mo in m_printerCollection)
               {
                  try
                  {
                     // A printer whose Name is missing throws here; the inner catch logs it and
                     // the loop moves on to the next printer.
                     string currentPrinter = mo["Name"].ToString();
                     printerList.Add(currentPrinter);
                  }
                  catch (Exception ex)
                  {
                     m_logger.LogError(ex, LogCat.Unknown);
                  }
               }
            }
            catch (Exception ex)
            {
               m_logger.LogError(ex, LogCat.Unknown);
            }
            return printerList;
         }
      }
      #endregion


      #region Public Methods
      /// <summary>
      /// Get the Port Name for the specified printer.
      /// </summary>
      /// <param name="printerFriendlyName"></param>
      /// <returns></returns>
      public string PortName(string printerFriendlyName)
      {
         // Returns the PortName of the first printer whose Name matches, or null when nothing
         // matches or the query failed.
         Initialize();
         string portName = null;

         if (m_printerCollection == null)
         {
            return portName;  // will return a null
         }

         try
         {
            foreach (ManagementObject mo in m_printerCollection)
            {
               try
               {
                  // Equals on the boxed Name compares case-sensitively, unlike the driver and port
                  // lookups below, so "Office" does not match "office".
                  if (mo["Name"].Equals(printerFriendlyName) == true)
                  {
                     portName = (string)mo["PortName"];
                     // Stops at the first match; printers later in the collection are not read.
                     break;
                  }
               }
               catch (Exception ex)
               {
                  m_logger.LogError(ex, LogCat.Unknown);
               }
            }
         }
         catch (Exception ex)
         {
            m_logger.LogError(ex, LogCat.Unknown);
         }
         return portName;
      }


      /// <summary>
      /// Gets a list of printer instances that have the specified printer driver name.
      /// </summary>
      /// <param name="printDriverName"></param>
      /// <returns></returns>
      public List<string> GetPrinterInstances(string printDriverName)
      {
         m_logger.LogInfo("Entry.  printDriverName = " + printDriverName, LogCat.Unknown);

         Initialize();

         List<string> printerInstances = new List<string>();

         // A null driver name is logged and answered with an empty list rather than an exception.
         if (printDriverName == null)
         {
            m_logger.LogError("SystemPrinterProperties: GetPrinterInstances - printDriverName is Null", LogCat.Unknown);
            return printerInstances;
         }

         if (m_printerCollection != null)
         {
            try
            {
               m_logger.LogInfo("About to start looping though printer collection...", LogCat.Unknown);
               foreach (ManagementObject mo in m_printerCollection)
               {
                  try
                  {
                     // Both sides are upper-cased with the invariant culture so the match ignores
                     // case, e.g. "Driver A" matches "driver a"; a printer with no DriverName
                     // throws here and is skipped by the inner catch.
                     if (mo.Properties["DriverName"].Value.ToString().ToUpperInvariant() == printDriverName.ToUpperInvariant())
                     {
                        printerInstances.Add(mo.Properties["Name"].Value.ToString());
                     }
                  }
                  catch (Exception ex)
                  {
                     m_logger.LogError(ex, LogCat.Unknown);
                  }
               }
            }
            catch (Exception ex)
            {
               m_logger.LogError("Exception caught: " + ex.Message, LogCat.Unknown);
               m_logger.LogError(ex, LogCat.Unknown);
            }
   
         }
         else
         {
            m_logger.LogInfo("m_printerCollection is null.", LogCat.Unknown);
         }
          
         m_logger.LogInfo("Returning list of printers.", LogCat.Unknown);
         return printerInstances;
      }


      /// <summary>
      /// Gets a list of printer instances that have the specified printer driver name and printer port name.
      /// </summary>
      /// <param name="printDriverModelName"></param>
      /// <param name="printPortName"></param>
      /// <returns></returns>
      public List<string> GetPrinterInstancesByPort(string printDriverModelName, string printPortName)
      {
         m_logger.LogInfo("Entry.  printDriverName = " + 
                          printDriverModelName + 
                          ", portName = " + 
                          printPortName, 
                          LogCat.Unknown);

         Initialize();

         List<string> printerInstances = new List<string>();

         // Either argument being null ends the call early with an empty list, so no comparison
         // ever runs against null.
         if (printDriverModelName == null)
         {
            m_logger.LogError("SystemPrinterProperties: GetPrinterInstancesByPort - printDriverName is Null", LogCat.Unknown);
            return printerInstances;
         }

         if (printPortName == null)
         {
            m_logger.LogError("SystemPrinterProperties: GetPrinterInstancesByPort - portName is Null", LogCat.Unknown);
            return printerInstances;
         }

         if (m_printerCollection == null)
         {
            return printerInstances;
         }

         try
         {
            m_logger.LogInfo("Starting to loop through printers in m_printerCollection.", LogCat.Unknown);
            foreach (ManagementObject mo in m_printerCollection)
            {
               try
               {
                  // These trace lines print every printer's driver and port, matched or not, which
                  // gives the mismatch messages below something to be read against.
                  m_logger.LogInfo("printerName: -->" + mo.Properties["DriverName"].Value + "<--", LogCat.Unknown);
                  m_logger.LogInfo("Port: " + mo.Properties["PortName"].Value, LogCat.Unknown);
                  // Driver and port are both compared case-insensitively and a printer is added
                  // only when both match, e.g. driver "Model 1" on port "USB001" is added for
                  // ("model 1", "usb001") but not for ("model 1", "USB002").
                  if (mo.Properties["DriverName"].Value.ToString().ToUpperInvariant() == printDriverModelName.ToUpperInvariant())
                  {
                     if (mo.Properties["PortName"].Value.ToString().ToUpperInvariant() == printPortName.ToUpperInvariant())
                     {
                        m_logger.LogInfo("Adding printer instance: -->" + mo.Properties["Name"].Value + "<--", LogCat.Unknown);
                        printerInstances.Add(mo.Properties["Name"].Value.ToString());
                     }
                     else
                     {
                        m_logger.LogInfo("Driver names matched, but Port Names did not match.", LogCat.Unknown);
                        m_logger.LogInfo("   mo.Properties[\"PortName\"].Value.ToString().ToUpperInvariant() = -->" + mo.Properties["PortName"].Value.ToString().ToUpperInvariant() + "<--", LogCat.Unknown);
                        m_logger.LogInfo("   printPortName.ToUpperInvariant() = -->" + printPortName.ToUpperInvariant() + "<--", LogCat.Unknown);
                     }
                  }
               }
               catch (Exception ex)
               {
                  m_logger.LogError(ex, LogCat.Unknown);
               }
            }
         }
         catch (Exception ex)
         {
            m_logger.LogError(ex, LogCat.Unknown);
         }
   
         m_logger.LogInfo("Returning list of printers.  Count = " + printerInstances.Count, LogCat.Unknown);
         // An empty result is still returned normally; the only extra signal is this warning in
         // the log.
         if (printerInstances.Count == 0)
         {
            m_logger.LogWarning("No printer friendly names found.", LogCat.Unknown);
         }
         return printerInstances;
      }


      /// <summary>
      /// Cancels all print jobs on the specified print queue.
      /// </summary>
      /// <param name="printerFriendlyName"></param>
      public ReturnStatusType CancelAllPrintJobs(string printerFriendlyName)
      {
         // Starts as success and is lowered to failure only when a CancelAllJobs call returns a
         // nonzero code or no printer object is found.
         ReturnStatusType retVal = ReturnStatusType.FinishedSuccess;

         try
         {
            m_logger.LogInfo(String.Format("Canceling all print jobs for printer {0}", printerFriendlyName), LogCat.Unknown);

            // When the printer has no pending jobs nothing is cancelled and success is returned
            // without querying the printer object.
            if (GetPrintJobsCollection(printerFriendlyName).Count == 0)
            {
               m_logger.LogInfo(String.Format("No print jobs pending for printer {0}. Return.", printerFriendlyName), LogCat.Unknown);
               return ReturnStatusType.FinishedSuccess;
            }

            m_logger.LogInfo(String.Format("Print Jobs Pending for printer {0}", printerFriendlyName), LogCat.Unknown);

            // The name is escaped before it is placed between single quotes, so a name containing
            // a quote or backslash still forms one WQL string literal.
            string printerId = String.Format("Select * From Win32_Printer Where Name = '{0}'", EscapeWqlString(printerFriendlyName));
            ManagementObjectSearcher moSearch = new ManagementObjectSearcher(printerId);
            ManagementObjectCollection printColl = moSearch.Get();            

            // Finding no matching printer object is the one case here that returns a failure
            // status outright.
            if (printColl == null || printColl.Count == 0)
            {
               m_logger.LogWarning(String.Format("No ManagementObject for printer {0} found. Should never happen.", printerFriendlyName), LogCat.Unknown);
               return ReturnStatusType.FinishedFailError;
            }

            // Several matches are only logged; the loop below calls CancelAllJobs on each of them.
            if (printColl.Count != 1)
            {
               m_logger.LogWarning(String.Format("More than one ManagementObject for printer {0}. Should never happen.", printerFriendlyName), LogCat.Unknown);
            }
             
            UInt32 ret;            
            foreach (ManagementObject mObject in printColl)
            {
               try
               {
                  // CancelAllJobs is invoked with no parameters and its result is unboxed as
                  // UInt32; zero counts as success.
                  ret = (UInt32)mObject.InvokeMethod("CancelAllJobs", null);

                  m_logger.LogInfo(String.Format("Win32_Printer:CancelAllPrintJobs return code {0}.", ret), LogCat.Unknown);

                  // Even if we have an error, we still want to continue                  
                  if (ret != 0)
                  {
                     m_logger.LogError("Win32_Printer:CancelAllPrintJobs failed.", LogCat.PDUEngine);
                     retVal = ReturnStatusType.FinishedFailError;
                  }  
               }
               catch (Exception ex)
               {
                  // An exception from a single invocation is logged but leaves retVal unchanged,
                  // so on its own it does not make the result a failure.
                  m_logger.LogError(ex, LogCat.Unknown);
               }               
            }
         }
         catch (ManagementException mex)
         {
            m_logger.LogError("Management Exception Caught While in CancelAllPrintJobs", LogCat.PDUEngine);
            m_logger.LogError("ErrorCode: " + mex.ErrorCode, LogCat.PDUEngine);
            m_logger.LogError("Message: " + mex.Message, LogCat.PDUEngine);
            m_logger.LogError("Source: " + mex.Source, LogCat.PDUEngine);
            if (mex.ErrorInformation != null)
            {
               m_logger.LogError("Extended Description: " + mex.ErrorInformation["Description"], LogCat.PDUEngine);
            }
            m_logger.LogError(mex, LogCat.PDUEngine);

            // Exceptions raised outside the per-printer loop, including from the job query, are
            // logged and the call still ends with a success status.
            retVal = ReturnStatusType.FinishedSuccess;
         }
         catch (Exception ex)
         {
            m_logger.LogError("Exception Caught While in CancelAllPrintJobs", LogCat.PDUEngine);
            m_logger.LogError(ex, LogCat.PDUEngine);

            // We won't fail the installer 
            retVal = ReturnStatusType.FinishedSuccess;
         }

         return retVal;
      }


      /// <summary>
      /// Gets the print jobs collection from the specified print queue.
      /// Can be used to check if job finished printing for USB printers for example.
      /// </summary>
      /// <param name="printerFriendlyName"></param>
      public List<string> GetPrintJobsCollection(string printerFriendlyName)
      {
         m_logger.LogInfo("Retrieving Print Jobs Collection from the Target System", LogCat.Unknown);

         List<string> printJobsList = new List<string>();
   
         // Reads every print job on the system and filters them here by printer name, not in the
         // query.
         string selectString = "SELECT * FROM Win32_PrintJob";

         ManagementObjectSearcher moSearch = new ManagementObjectSearcher(selectString);
         // This query runs before the try block, so a failure here reaches the caller;
         // CancelAllPrintJobs makes this call inside its own try.
         ManagementObjectCollection moCollection = moSearch.Get();

         try
         {
            foreach (ManagementObject mo in moCollection)
            {
               try
               {
                  string printerName = mo.Properties["Name"].Value.ToString();
                  // The job's Name holds the printer name followed by a comma and more text, and
                  // only the part before the first comma is compared, e.g. "Office, 17" gives
                  // "Office".
                  printerName = printerName.Split(Convert.ToChar(","))[0];
                  m_logger.LogInfo("Printer Name: " + printerName, LogCat.Unknown);
                  string documentName = mo.Properties["Document"].Value.ToString();
                  m_logger.LogInfo("Document Name: " + documentName, LogCat.Unknown);
                  // Compared with ignoreCase set, so the printer match ignores case; the document
                  // name of each matching job is what gets collected.
                  if (String.Compare(printerName, printerFriendlyName, true) == 0)
                  {
                     printJobsList.Add(documentName);
                  }
               }
               catch (Exception ex)
               {
                  m_logger.LogError(ex, LogCat.Unknown);
               }
            }
         }
         catch (Exception ex)
         {
            m_logger.LogError(ex, LogCat.Unknown);
         }

         return printJobsList;
      }
      #endregion


      #region Private Methods
      /// <summary>
      /// Initialize management server stuff.
      /// </summary>
      private void Initialize()
      {
         m_logger.LogInfo("Initializing ManagementScope and ManagementObjectSearcher objects...", LogCat.Unknown);
         try
         {
            // Connects to the default WMI scope and queries all Win32_Printer instances; the
            // result replaces whatever collection an earlier call stored.
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath);
            scope.Connect();
            //
            // Query instances of printers.
            //
            ObjectQuery query = new SelectQuery();
            query.QueryString = "Select * from win32_Printer";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
            m_printerCollection = searcher.Get();
         }
         catch (Exception exp)
         {
            // Any failure in connecting or querying is logged and leaves the collection null,
            // which each caller checks before looping.
            m_logger.LogError(exp, LogCat.Unknown);
            m_printerCollection = null;
         }

         if (m_printerCollection == null)
         {
            m_logger.LogInfo("m_printerCollection is null.", LogCat.Unknown);
         }

         m_logger.LogInfo("Initialization is complete.", LogCat.Unknown);
      }


      /// <summary>
      /// Escapes a value for use inside a quoted WQL string literal.
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      private static string EscapeWqlString(string value)
      {
         // Null passes through unchanged.
         if (value == null)
         {
            return value;
         }
         // Backslashes are doubled before quotes are escaped; in the reverse order the backslash
         // added before a quote would itself be doubled. For example Lab's\Q2 becomes Lab\'s\\Q2.
         return value.Replace("\\", "\\\\").Replace("'", "\\'");
      }
      #endregion


      #region Private Data
      private readonly ILogger m_logger;
      /// <summary>
      /// Replaced by every Initialize call and null after a failed query; the public lookups read
      /// it only after calling Initialize.
      /// </summary>
      private ManagementObjectCollection m_printerCollection;
      #endregion
   }
}
