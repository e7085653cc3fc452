using System;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// The application's dependency injection container: IDIContainer over a Unity container.
    /// </summary>
    public class DIContainer : IDIContainer
    {
        private readonly IUnityContainer m_container;

        public DIContainer(IUnityContainer container)
        {
            m_container = container;
        }

        /// <summary>
        /// The wrapped container itself, so registrations made through it are seen by this wrapper
        /// too.
        /// </summary>
        public IUnityContainer UnityContainer { get { return m_container; } }

        public void RegisterInstance<T>(string name, T instance, LifetimeManager lifetimeManager)
        {
            // The cast throws InvalidCastException unless the manager is an
            // IInstanceLifetimeManager; null passes through.
            m_container.RegisterInstance(typeof(T), name, instance, (IInstanceLifetimeManager)lifetimeManager);
        }

        public void RegisterInstance(Type t, string name, object instance)
        {
            m_container.RegisterInstance(t, name, instance);
        }

        public void RegisterInstance<T>(T instance)
        {
            m_container.RegisterInstance(typeof(T), instance);
        }

        public void RegisterInstance(Type t, object instance)
        {
            m_container.RegisterInstance(t, instance);
        }

        public void RegisterInstance<T>(T instance, LifetimeManager lifetimeManager)
        {
            // A null name makes this the default registration for T.
            m_container.RegisterInstance(typeof(T), null, instance, (IInstanceLifetimeManager)lifetimeManager);
        }

        public void RegisterType(Type from, Type to, params InjectionMember[] injectionMembers)
        {
            m_container.RegisterType(from, to, injectionMembers);
        }

        public void RegisterType(Type from, Type to, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            // The manager must be an ITypeLifetimeManager or the cast throws; the other type
            // overloads cast the same way.
            m_container.RegisterType(from, to, (ITypeLifetimeManager)lifetimeManager, injectionMembers);
        }

        public void RegisterType(Type from, Type to, string name)
        {
            m_container.RegisterType(from, to, name);
        }

        /// <summary>
        /// The TTo : TFrom constraint lets the compiler reject unrelated types, which the
        /// Type-based overloads cannot.
        /// </summary>
        public void RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager, params InjectionMember[] im) where TTo : TFrom
        {
            m_container.RegisterType(typeof(TFrom), typeof(TTo), name, (ITypeLifetimeManager)lifetimeManager, im);
        }

        public void RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager, params InjectionMember[] im) where TTo : TFrom
        {
            m_container.RegisterType(typeof(TFrom), typeof(TTo), (ITypeLifetimeManager)lifetimeManager, im);
        }

        public void RegisterType<TFrom, TTo>(string name, params InjectionMember[] im) where TTo : TFrom
        {
            m_container.RegisterType(typeof(TFrom), typeof(TTo), name, im);
        }

        public void RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager)
        {
            m_container.RegisterType(from, to, name, (ITypeLifetimeManager)lifetimeManager);
        }

        public void RegisterType<TFrom, TTo>(params InjectionMember[] im) where TTo : TFrom
        {
            m_container.RegisterType(typeof(TFrom), typeof(TTo), im);
        }

        public T Resolve<T>()
        {
            return m_container.Resolve<T>();
        }

        public T Resolve<T>(string name)
        {
            return m_container.Resolve<T>(name);
        }
    }

    /// <summary>
    /// Builds the container; it holds the command line it was built from.
    /// </summary>
    public class DIContainerProvider : IDIContainerProvider
    {
        public IDIContainer GetContainer(ILogger logger, CmdLineArgs args)
        {
            // Each call builds a new, empty container, so registrations never carry over between
            // calls.
            var container = new DIContainer(new UnityContainer());
            // A default instance registration, so constructors taking CmdLineArgs receive this
            // same object.
            container.RegisterInstance(typeof(CmdLineArgs), args);
            return container;
        }
    }
}
