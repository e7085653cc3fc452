// Stand-in for Caliburn 1.x Caliburn.Core container contracts: IContainer, IConfigurator, ComponentInfo, ComponentLifetime.
using System;
using System.Collections.Generic;
using CommonServiceLocator;

namespace Caliburn.Core
{
    /// <summary>A service locator that can also be configured with components.</summary>
    public interface IContainer : IServiceLocator, IConfigurator
    {
    }

    public interface IConfigurator
    {
        void ConfigureWith(IEnumerable<ComponentInfo> components);
    }

    public enum ComponentLifetime
    {
        Singleton,
        PerRequest
    }

    /// <summary>One registration: Service (optionally under Key) is served by Implementation.</summary>
    public class ComponentInfo
    {
        public string Key { get; set; }
        public Type Service { get; set; }
        public Type Implementation { get; set; }
        public ComponentLifetime Lifetime { get; set; }
    }
}
