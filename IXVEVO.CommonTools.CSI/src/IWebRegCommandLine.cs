using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.CommonTools.CSI
{
  /// <summary>
  /// Interface to get the DeviceQueryData from the webreg arguments
  /// </summary>
  public interface IWebRegCommandLine
  {
    /// <summary>
    /// The item list decides the order of the switches; a null arguments string makes the success
    /// path return null.
    /// </summary>
    string GetQueryDataArguments(List<DevQueryCommandLineItem> CommandLineItemsList, string arguments, string startDevQueryFailArgs, string printerFiendlyName);

    List<DevQueryCommandLineItem> GetDefaultWebRegDevQueryCommandLineItems();
  }
}
