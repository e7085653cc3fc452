// Stand-in for Enterprise Library's Common.Configuration.ConfigurationElementTypeAttribute.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
  /// <summary>
  /// Names the configuration data type of a custom formatter or listener.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class ConfigurationElementTypeAttribute : Attribute
  {
    public ConfigurationElementTypeAttribute(Type configurationType)
    {
      ConfigurationType = configurationType;
    }

    public Type ConfigurationType { get; private set; }
  }
}
