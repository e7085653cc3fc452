// Stand-in for Caliburn 1.x Caliburn.Core SimpleContainer, the default container of CaliburnApplication.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;

namespace Caliburn.Core
{
    /// <summary>
    /// Serves configured components; an unconfigured concrete class is built per request through
    /// its longest public constructor, its parameters resolved from this container.
    /// </summary>
    public class SimpleContainer : IContainer
    {
        private readonly List<ComponentInfo> m_components = new List<ComponentInfo>();
        private readonly Dictionary<ComponentInfo, object> m_singletons = new Dictionary<ComponentInfo, object>();

        public void ConfigureWith(IEnumerable<ComponentInfo> components)
        {
            lock (m_components) m_components.AddRange(components);
        }

        public object GetInstance(Type serviceType)
        {
            return GetInstance(serviceType, null);
        }

        public object GetInstance(Type serviceType, string key)
        {
            if (string.IsNullOrEmpty(key)) key = null;
            ComponentInfo info;
            lock (m_components)
                info = m_components.LastOrDefault(c => c.Service == serviceType && (string.IsNullOrEmpty(c.Key) ? null : c.Key) == key);
            if (info != null) return Get(info);
            if (key == null && serviceType.IsInstanceOfType(this)) return this;
            if (key == null && serviceType.IsClass && !serviceType.IsAbstract && serviceType != typeof(string))
                return Create(serviceType);
            throw new ActivationException("No component for " + serviceType + (key == null ? "" : " named " + key));
        }

        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            List<ComponentInfo> matches;
            lock (m_components) matches = m_components.Where(c => c.Service == serviceType).ToList();
            return matches.Select(Get).ToList();
        }

        public TService GetInstance<TService>()
        {
            return (TService)GetInstance(typeof(TService), null);
        }

        public TService GetInstance<TService>(string key)
        {
            return (TService)GetInstance(typeof(TService), key);
        }

        public IEnumerable<TService> GetAllInstances<TService>()
        {
            return GetAllInstances(typeof(TService)).Cast<TService>();
        }

        public object GetService(Type serviceType)
        {
            try { return GetInstance(serviceType, null); }
            catch (ActivationException) { return null; }
        }

        private object Get(ComponentInfo info)
        {
            if (info.Lifetime != ComponentLifetime.Singleton) return Create(info.Implementation);
            lock (m_singletons)
            {
                object instance;
                if (!m_singletons.TryGetValue(info, out instance))
                    m_singletons[info] = instance = Create(info.Implementation);
                return instance;
            }
        }

        private object Create(Type type)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null) throw new ActivationException(type + " has no public constructor");
            return ctor.Invoke(ctor.GetParameters().Select(p => GetInstance(p.ParameterType, null)).ToArray());
        }
    }
}
