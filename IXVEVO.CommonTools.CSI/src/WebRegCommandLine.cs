/*
 * Builds the device-query part of a web registration command line. GetQueryDataArguments asks
 * IDeviceQuery for the named printer's data. On a complete, successful query,
 * AppendDeviceQueryArguments adds a parameter/value pair for each recognised
 * DevQueryCommandLineItem; otherwise GetDeviceQueryFailArguments substitutes the caller's fallback
 * string. GetDefaultWebRegDevQueryCommandLineItems supplies a standard item list for callers to
 * pass back in, and each step logs its result through ILogger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.CommonTools.CSI
{
  /// <summary>
  /// Class which produces the device query argument list for the web reg application command line
  /// </summary>
  public class WebRegCommandLine : IWebRegCommandLine
  {
    /// <summary>
    /// Both collaborators are injected and kept for the object's lifetime: the logger receives
    /// progress and warnings, and the device query supplies printer data.
    /// </summary>
    private readonly ILogger m_logger;
    private readonly IDeviceQuery m_deviceQuery;

    public WebRegCommandLine(ILogger logger, IDeviceQuery deviceQuery)
    {
      this.m_logger = logger;
      this.m_deviceQuery = deviceQuery;
    }

    /// <summary>
    /// Returns either the input arguments with device parameters appended or the fallback
    /// arguments. Strings are immutable, so reassigning arguments here never changes the caller's
    /// variable.
    /// </summary>
    public string GetQueryDataArguments(List<DevQueryCommandLineItem> commandLineItemsList, string arguments,
      string startDevQueryFailArgs, string printerFiendlyName)
    {
      // The result may be null, and the check below treats null like a failed query.
      DeviceQueryData queryData = m_deviceQuery.GetDeviceQueryData(printerFiendlyName); 

      // The conditions are evaluated left to right and short-circuit, so the two flags are read
      // only when a result exists.
      if (queryData.IsNotNull() && queryData.IsQueryComplete && queryData.WasQuerySuccessful)
      {
        arguments = AppendDeviceQueryArguments(commandLineItemsList, queryData, arguments);
      }
      else
      {
        arguments = this.GetDeviceQueryFailArguments(queryData, arguments, startDevQueryFailArgs);
      }

      m_logger.LogInfo("Returning: " + arguments, LogCat.Unknown);
      return arguments;
    }

    /// <summary>
    /// Builds a new list on each call, so callers may change it. The order of the items is the
    /// order their parameters appear on the command line.
    /// </summary>
    public List<DevQueryCommandLineItem> GetDefaultWebRegDevQueryCommandLineItems()
    {
      List<DevQueryCommandLineItem> returnItemsList = new List<DevQueryCommandLineItem>();
      // Only the model value is quoted, so a value with spaces stays one argument, e.g. -model
      // "Foo 200".
      returnItemsList.Add(new DevQueryCommandLineItem() { DeviceQueryItemName = "MakeAndModelBase", CommandLineParameter = "-model", ValueRequiresQuotes = true, PrependTextValue = "" });
      returnItemsList.Add(new DevQueryCommandLineItem() { DeviceQueryItemName = "SerialNo", CommandLineParameter = "-serialno", ValueRequiresQuotes = false, PrependTextValue = "" });
      returnItemsList.Add(new DevQueryCommandLineItem() { DeviceQueryItemName = "ModelID", CommandLineParameter = "-modelid", ValueRequiresQuotes = false, PrependTextValue = "" });
      returnItemsList.Add(new DevQueryCommandLineItem() { DeviceQueryItemName = "ServiceID", CommandLineParameter = "-serviceid", ValueRequiresQuotes = false, PrependTextValue = "" });

      m_logger.LogInfo("Returning DefaultWebRegDevQueryCommandLineItems:  Count = " + returnItemsList.Count, LogCat.Unknown);
      return returnItemsList;
    }

    /// <summary>
    /// Example with the default items and arguments "-x": MakeAndModelBase "Foo 200", SerialNumber
    /// S1, ProductNumber P2 and ServiceID 9 give -x -model "Foo 200" -serialno S1 -modelid P2
    /// -serviceid 9.
    /// </summary>
    private string AppendDeviceQueryArguments(List<DevQueryCommandLineItem> commandLineItemsList, DeviceQueryData queryData, string arguments)
    {
      m_logger.LogInfo("Device Query complete and successful", LogCat.PDUEngine);
      
      // A null arguments string is returned as null with nothing appended.
      if (arguments != null)
      {
        // A null item list appends nothing, but the trailing-space trim below still runs.
        if (commandLineItemsList != null)
        {
          // Append a space at the end of the arguments list so the next item will flow nicely
          if (!arguments.EndsWith(" ") && commandLineItemsList.Count > 0)
          {
            // Adds a separator only when at least one item follows and no space is already there,
            // e.g. "-x" becomes "-x " before the first pair.
            arguments += " ";
          }

          // Each known item appends "parameter value" followed by a space, so pairs separate on
          // their own. The final space is trimmed after the loop.
          foreach (var commandLineItem in commandLineItemsList)
          {
            // Names match exactly and case-sensitively, and a name listed twice emits its pair
            // twice.
            switch (commandLineItem.DeviceQueryItemName)
            {
              // The ModelID item takes its value from ProductNumber.
              case "ModelID":
                m_logger.LogInfo("   ModelID = " + queryData.MakeAndModel, LogCat.PDUEngine);
                if (commandLineItem.ValueRequiresQuotes.Equals(true))
                {
                  m_logger.LogInfo("   ModelID Parameter = " + commandLineItem.CommandLineParameter + " \"" + queryData.ProductNumber + "\"", LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " \"" + queryData.ProductNumber + "\" ";
                }
                else
                {
                  m_logger.LogInfo("   ModelID Parameter = " + commandLineItem.CommandLineParameter + " " + queryData.ProductNumber, LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " " + queryData.ProductNumber + " ";
                }
                break;

              // MakeAndModel has no entry in the default list, so it is emitted only when a caller
              // supplies such an item.
              case "MakeAndModel":
                m_logger.LogInfo("   MakeAndModel = " + queryData.MakeAndModel, LogCat.PDUEngine);
                if (commandLineItem.ValueRequiresQuotes.Equals(true))
                {
                  m_logger.LogInfo("   MakeAndModel Parameter = " + commandLineItem.CommandLineParameter + " \"" + queryData.MakeAndModel + "\"", LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " \"" + queryData.MakeAndModel + "\" ";
                }
                else
                {
                  m_logger.LogInfo("   MakeAndModel Parameter = " + commandLineItem.CommandLineParameter + " " + queryData.MakeAndModel, LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " " + queryData.MakeAndModel + " ";
                }

                break;

              case "MakeAndModelBase":
                m_logger.LogInfo("   MakeAndModelBase = " + queryData.MakeAndModelBase, LogCat.PDUEngine);
                if (commandLineItem.ValueRequiresQuotes.Equals(true))
                {
                  m_logger.LogInfo("   MakeAndModelBase Parameter = " + commandLineItem.CommandLineParameter + " \"" + queryData.MakeAndModelBase + "\"", LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " \"" + queryData.MakeAndModelBase + "\" ";
                }
                else
                {
                  m_logger.LogInfo("   MakeAndModelBase Parameter = " + commandLineItem.CommandLineParameter + " " + queryData.MakeAndModelBase, LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " " + queryData.MakeAndModelBase + " ";
                }
                break;

              // Like the other string cases, a null value yields the parameter followed by an
              // empty value, or by "" when quoted.
              case "MakeAndModelFirmwareDownload":
                m_logger.LogInfo("   MakeAndModelFirmwareDownload = " + queryData.MakeAndModelFirmwareDownload, LogCat.PDUEngine);
                if (commandLineItem.ValueRequiresQuotes.Equals(true))
                {
                  m_logger.LogInfo("   MakeAndModelFirmwareDownload Parameter = " + commandLineItem.CommandLineParameter + " \"" + queryData.MakeAndModelFirmwareDownload + "\"", LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " \"" + queryData.MakeAndModelFirmwareDownload + "\" ";
                }
                else
                {
                  m_logger.LogInfo("   MakeAndModelFirmwareDownload Parameter = " + commandLineItem.CommandLineParameter + " " + queryData.MakeAndModelFirmwareDownload, LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " " + queryData.MakeAndModelFirmwareDownload + " ";
                }
                break;

              case "ProductNumber":
                m_logger.LogInfo("   ProductNumber = " + queryData.ProductNumber, LogCat.PDUEngine);
                if (commandLineItem.ValueRequiresQuotes.Equals(true))
                {
                  m_logger.LogInfo("   ProductNumber Parameter = " + commandLineItem.CommandLineParameter + " \"" + queryData.ProductNumber + "\"", LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " \"" + queryData.ProductNumber + "\" ";
                }
                else
                {
                  m_logger.LogInfo("   ProductNumber Parameter = " + commandLineItem.CommandLineParameter + " " + queryData.ProductNumber, LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " " + queryData.ProductNumber + " ";
                }
                break;

              case "SerialNo":
                m_logger.LogInfo("   SerialNumber = " + queryData.SerialNumber, LogCat.PDUEngine);
                if (commandLineItem.ValueRequiresQuotes.Equals(true))
                {
                  m_logger.LogInfo("   SerialNumber Parameter = " + commandLineItem.CommandLineParameter + " \"" + queryData.SerialNumber + "\"", LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " \"" + queryData.SerialNumber + "\" ";
                }
                else
                {
                  m_logger.LogInfo("   SerialNumber Parameter = " + commandLineItem.CommandLineParameter + " " + queryData.SerialNumber, LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " " + queryData.SerialNumber + " ";
                }
                break;

              case "ServiceID":
                m_logger.LogInfo("   ServiceID = " + queryData.ServiceID, LogCat.PDUEngine);
                if (commandLineItem.ValueRequiresQuotes.Equals(true))
                {
                  m_logger.LogInfo("   ServiceID Parameter = " + commandLineItem.CommandLineParameter + " \"" + queryData.ServiceID + "\"", LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " \"" + queryData.ServiceID + "\" ";
                }
                else
                {
                  m_logger.LogInfo("   ServiceID Parameter = " + commandLineItem.CommandLineParameter + " " + queryData.ServiceID, LogCat.PDUEngine);
                  arguments += commandLineItem.CommandLineParameter + " " + queryData.ServiceID + " ";
                }
                break;

              // The firmware revision is optional: when it has no value, the whole item is
              // skipped, parameter included.
              case "FwRevision":
                if (queryData.FwRevision.HasValue)
                {
                  m_logger.LogInfo("   FwRevision = " + queryData.FwRevision, LogCat.PDUEngine);

                  if (commandLineItem.ValueRequiresQuotes.Equals(true))
                  {
                    m_logger.LogInfo("   FwRevision Parameter = " + commandLineItem.CommandLineParameter + " \"" + queryData.FwRevision.Value + "\"", LogCat.PDUEngine);
                    // Uses month/day/year without leading zeros under the invariant culture, so
                    // the text is the same on any machine locale.
                    arguments += commandLineItem.CommandLineParameter + " \"" + queryData.FwRevision.Value.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + "\" ";
                  }
                  else
                  {
                    m_logger.LogInfo("   FwRevision Parameter = " + commandLineItem.CommandLineParameter + " " + queryData.FwRevision.Value, LogCat.PDUEngine);
                    arguments += commandLineItem.CommandLineParameter + " " + queryData.FwRevision.Value.ToString("M/d/yyyy", CultureInfo.InvariantCulture) + " ";
                  }
                }
                break;

              // Unknown names are only logged, and no text is appended for them.
              default:
                m_logger.LogInfo("Unsupported Parameter (For this PDU): " + commandLineItem.DeviceQueryItemName, LogCat.PDUEngine);
                m_logger.LogInfo("  Returning an FinishedSuccess - not doing commandline manipulation.", LogCat.PDUEngine);
                // We will not break out of the foreach, because the idea is that one PDU commandline configuration can support multiple text parameters, but only a specific subset of those parameters may apply to this PDU.
                break;
            }
          }
        }

        // Remove the last space character on the arguments
        if (arguments.EndsWith(" "))
        {
          // Removes only one trailing space, the one left by the last appended pair. If nothing
          // was appended and the input already ended in a space, that space is removed instead,
          // e.g. "a " becomes "a".
          arguments = arguments.Remove(arguments.Length - 1);
        }

      }

      return arguments;
    }

    /// <summary>
    /// Runs when the query result is null, incomplete or unsuccessful.
    /// </summary>
    private string GetDeviceQueryFailArguments(DeviceQueryData queryData, string arguments, string startDevQueryFailArgs)
    {
      // A null fallback keeps the caller's arguments. An empty fallback replaces them with an
      // empty string.
      if (startDevQueryFailArgs.IsNotNull())
      {
        arguments = startDevQueryFailArgs;
      }

      string errMessage = null;
      // The checks run in the same order as the caller's condition, so the warning names the first
      // one that failed.
      if (queryData.IsNull())
      {
        errMessage = string.Format("queryData is {0}, setting arguments to startDevQueryFailArgs: {1}", "null", arguments);
      }
      else if (!queryData.IsQueryComplete)
      {
        errMessage = string.Format("query for data from device did NOT complete, setting arguments to startDevQueryFailArgs: {0}", arguments);
      }
      else if (!queryData.WasQuerySuccessful)
      {
        errMessage = string.Format("query for data from device was NOT successful, setting arguments to startDevQueryFailArgs: {0}", arguments);
      }

      // When no check fails, only the info line below is logged.
      if (errMessage.IsNotNull())
      {
        m_logger.LogWarning(errMessage, LogCat.PDUEngine);
      }

      m_logger.LogInfo("Returning : " + arguments, LogCat.PDUEngine);
      return arguments;
    }
  }
}
