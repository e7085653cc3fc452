// Stand-in for Enterprise Library's Logging.Configuration: the loggingConfiguration section of the
// application's .config and the CustomFormatterData/CustomTraceListenerData types named in attributes.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
  public class CustomFormatterData
  {
  }

  public class CustomTraceListenerData
  {
  }

  /// <summary>
  /// Reads loggingConfiguration: formatters/add (name, type) and listeners/add (name, type, formatter,
  /// initializeData), and returns the listeners, created, as a List of TraceListener.
  /// </summary>
  public class LoggingSectionHandler : IConfigurationSectionHandler
  {
    public object Create(object parent, object configContext, XmlNode section)
    {
      var formatters = new Dictionary<string, LogFormatter>();
      foreach (XmlElement add in section.SelectNodes("formatters/add"))
      {
        var attributes = new NameValueCollection();
        foreach (XmlAttribute attribute in add.Attributes)
        {
          if (attribute.Name != "name" && attribute.Name != "type")
          {
            attributes.Add(attribute.Name, attribute.Value);
          }
        }
        formatters[add.GetAttribute("name")] = (LogFormatter)Activator.CreateInstance(Type.GetType(add.GetAttribute("type"), true), attributes);
      }

      var listeners = new List<TraceListener>();
      foreach (XmlElement add in section.SelectNodes("listeners/add"))
      {
        Type type = Type.GetType(add.GetAttribute("type"), true);
        TraceListener listener = add.HasAttribute("initializeData")
          ? (TraceListener)Activator.CreateInstance(type, add.GetAttribute("initializeData"))
          : (TraceListener)Activator.CreateInstance(type);
        listener.Name = add.GetAttribute("name");
        if (listener is CustomTraceListener && add.HasAttribute("formatter"))
        {
          ((CustomTraceListener)listener).Formatter = formatters[add.GetAttribute("formatter")];
        }
        listeners.Add(listener);
      }
      return listeners;
    }
  }
}
