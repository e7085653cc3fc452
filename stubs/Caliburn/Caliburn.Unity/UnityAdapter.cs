// Stand-in for Caliburn 1.x Caliburn.Unity.UnityAdapter: a Unity container seen as a Caliburn IContainer.
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Core;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;

namespace Caliburn.Unity
{
    /// <summary>Resolves and registers through the wrapped container, in which it registers itself as IServiceLocator and IContainer.</summary>
    public class UnityAdapter : IContainer
    {
        private readonly IUnityContainer m_container;

        public UnityAdapter(IUnityContainer container)
        {
            m_container = container;
            m_container.RegisterInstance<IServiceLocator>(this);
            m_container.RegisterInstance<IContainer>(this);
        }

        public void ConfigureWith(IEnumerable<ComponentInfo> components)
        {
            foreach (var component in components)
            {
                var lifetime = component.Lifetime == ComponentLifetime.Singleton
                    ? new ContainerControlledLifetimeManager() : (ITypeLifetimeManager)new TransientLifetimeManager();
                m_container.RegisterType(component.Service, component.Implementation,
                    string.IsNullOrEmpty(component.Key) ? null : component.Key, lifetime);
            }
        }

        public object GetInstance(Type serviceType)
        {
            return GetInstance(serviceType, null);
        }

        public object GetInstance(Type serviceType, string key)
        {
            try { return m_container.Resolve(serviceType, string.IsNullOrEmpty(key) ? null : key); }
            catch (ResolutionFailedException e) { throw new ActivationException(e.Message, e); }
        }

        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            return m_container.ResolveAll(serviceType);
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
    }
}
