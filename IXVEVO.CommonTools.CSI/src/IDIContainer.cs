/*
 * Wraps a Unity container behind project-owned methods, so callers depend on IDIContainer and need
 * only Unity's LifetimeManager and InjectionMember types. Instances and type mappings are
 * registered with an optional name, lifetime and injection members, and Resolve returns them by
 * type, or by type and name.
 */
using System;
using Unity.Injection;
using Unity.Lifetime;

namespace IXVEVO.CommonTools.CSI
{
    public interface IDIContainer
    {
        void RegisterInstance<T>(string name, T instance, LifetimeManager lifetimeManager);
        void RegisterInstance(Type t, string name, object instance);
        void RegisterInstance<T>(T instance);
        void RegisterInstance(Type t, object instance);
        void RegisterInstance<T>(T instance, LifetimeManager lifetimeManager);

        void RegisterType(Type from, Type to, params InjectionMember[] injectionMembers);
        void RegisterType(Type from, Type to, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers);
        void RegisterType(Type from, Type to, string name);
        /// <summary>
        /// The where TTo : TFrom constraint lets the compiler reject a mapping to an unrelated
        /// type; the Type-based overloads have no such check.
        /// </summary>
        void RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager, params InjectionMember[] im) where TTo : TFrom;
        void RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager, params InjectionMember[] im) where TTo : TFrom;
        void RegisterType<TFrom, TTo>(string name, params InjectionMember[] im) where TTo : TFrom;
        void RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager);
        void RegisterType<TFrom, TTo>(params InjectionMember[] im) where TTo : TFrom;

        T Resolve<T>();
        T Resolve<T>(string name);
    }
}
