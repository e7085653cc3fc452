// Stand-in for Caliburn 1.x Caliburn.Core.Metadata registration attributes: [Singleton], [PerRequest].
using System;

namespace Caliburn.Core.Metadata
{
    /// <summary>Marks a class as the implementation of Service, registered when its assembly is scanned.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract class ComponentAttribute : Attribute
    {
        protected ComponentAttribute(Type service)
        {
            Service = service;
        }

        public Type Service { get; private set; }

        public abstract ComponentLifetime Lifetime { get; }

        public ComponentInfo GetComponentInfo(Type implementation)
        {
            return new ComponentInfo { Service = Service ?? implementation, Implementation = implementation, Lifetime = Lifetime };
        }
    }

    public class SingletonAttribute : ComponentAttribute
    {
        public SingletonAttribute(Type service) : base(service) { }

        public override ComponentLifetime Lifetime { get { return ComponentLifetime.Singleton; } }
    }

    public class PerRequestAttribute : ComponentAttribute
    {
        public PerRequestAttribute(Type service) : base(service) { }

        public override ComponentLifetime Lifetime { get { return ComponentLifetime.PerRequest; } }
    }
}
