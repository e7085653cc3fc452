/*
 * Lets Caliburn and the common service locator use a Unity container. Every lookup method forwards
 * directly to the wrapped container's Resolve or ResolveAll, and keyed lookups pass the key as
 * Unity's registration name. ConfigureWith is the only path here that adds registrations: it turns
 * each Caliburn ComponentInfo into a Unity type mapping, so components must be configured before
 * they are resolved.
 */
using System;
using Caliburn.Core;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;
using System.Collections.Generic;


namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Adaptor class for exposing Unity Container Calls through the Caliburn container interfaces
    /// </summary>
    public class ContainerAdaptor : IContainer, IServiceLocator, IServiceProvider, IConfigurator
    {
        #region Fields

        /// <summary>
        /// Supplied by the caller. The adaptor keeps no other state and only forwards calls to it.
        /// </summary>
        private readonly IUnityContainer m_unityContainer;        

        #endregion

        #region Constructor        
        
        public ContainerAdaptor(IUnityContainer unityContainer)
	    {
            m_unityContainer = unityContainer;
	    }
        
        #endregion

        public IEnumerable<TService> GetAllInstances<TService>()
        {
            return m_unityContainer.ResolveAll<TService>();
        }

        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            return m_unityContainer.ResolveAll(serviceType);
        }

        public TService GetInstance<TService>()
        {
            return m_unityContainer.Resolve<TService>();
        }

        public TService GetInstance<TService>(string key)
        {
            return m_unityContainer.Resolve<TService>(key);
        }

        public object GetInstance(Type serviceType)
        {
            return m_unityContainer.Resolve(serviceType);
        }

        public object GetInstance(Type serviceType, string key)
        {
            return m_unityContainer.Resolve(serviceType, key); 
        }

        /// <summary>
        /// The IServiceProvider entry point, which resolves exactly like GetInstance(Type).
        /// </summary>
        public object GetService(Type serviceType)
        {
            return m_unityContainer.Resolve(serviceType);
        }

        public void ConfigureWith(IEnumerable<ComponentInfo> components)
        {
            //register the components added in the bootstrapper with the custom lifetimes
            foreach (var component in components)
            {
                // A null key and an empty key both mean an unnamed registration, so a component
                // with key "" becomes the default mapping for its service.
                if (component.Key == null || component.Key == string.Empty)
                {
                    if (component.Lifetime == ComponentLifetime.Singleton)
                    {
                        // Each singleton gets its own ContainerControlledLifetimeManager, so Unity
                        // hands out one shared instance per container for this mapping.
                        var containerLifetime = new ContainerControlledLifetimeManager();
                        m_unityContainer.RegisterType(component.Service, component.Implementation, containerLifetime);
                    }
                    else
                    {
                        // Without a lifetime manager Unity uses its default transient lifetime and
                        // builds a new instance on each resolve.
                        m_unityContainer.RegisterType(component.Service, component.Implementation);
                    }
                }
                else
                {
                    if (component.Lifetime == ComponentLifetime.Singleton)
                    {
                        var containerLifetime = new ContainerControlledLifetimeManager();
                        m_unityContainer.RegisterType(component.Service, component.Implementation, component.Key, containerLifetime);
                    }
                    else
                    {
                        // Keyed registrations are reached through GetInstance with the same key.
                        m_unityContainer.RegisterType(component.Service, component.Implementation, component.Key);
                        
                    }
                }
            }
        }
    }
}
