// Stand-in for Caliburn 1.x action execution (Caliburn.PresentationFramework): guards, [Preview], [AsyncAction].
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Core.Logging;
using Caliburn.PresentationFramework.Filters;

namespace Caliburn.PresentationFramework.Actions
{
    /// <summary>Runs a model method in answer to a routed event raised by source.</summary>
    internal static class ActionInvoker
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(ActionInvoker));

        /// <summary>
        /// Parameters get the event args or the source where their type fits, else their default,
        /// unless arguments (from an attached message) gives them for the action and its guards.
        /// Guards are each [Preview] method and a Can+name method or property, if present.
        /// </summary>
        public static void Invoke(object target, MethodInfo method, DependencyObject source, RoutedEventArgs args,
            Func<MethodInfo, object[]> arguments = null)
        {
            arguments = arguments ?? (m => Arguments(m, source, args));
            var type = target.GetType();
            var guards = method.GetCustomAttributes(typeof(PreviewAttribute), true)
                .Cast<PreviewAttribute>().Select(p => p.MethodName).Concat(new[] { "Can" + method.Name }).Distinct();
            foreach (var guard in guards)
            {
                var guardMethod = type.GetMethods().FirstOrDefault(m => m.Name == guard && m.ReturnType == typeof(bool));
                var guardProperty = type.GetProperties().FirstOrDefault(p => p.Name == guard && p.PropertyType == typeof(bool));
                if (guardMethod != null && !(bool)guardMethod.Invoke(target, arguments(guardMethod))) return;
                if (guardMethod == null && guardProperty != null && !(bool)guardProperty.GetValue(target, null)) return;
            }

            var parameters = arguments(method);
            var async = (AsyncActionAttribute)method.GetCustomAttributes(typeof(AsyncActionAttribute), true).FirstOrDefault();
            if (async == null)
            {
                method.Invoke(target, parameters);
                return;
            }

            if (async.BlockInteraction) SetEnabled(source, false);
            var dispatcher = Dispatcher.CurrentDispatcher;
            ThreadPool.QueueUserWorkItem(state =>
            {
                object result = null;
                Exception error = null;
                try { result = method.Invoke(target, parameters); }
                catch (TargetInvocationException e) { error = e.InnerException; }
                dispatcher.BeginInvoke(new Action(() =>
                {
                    if (async.BlockInteraction) SetEnabled(source, true);
                    if (error != null)
                    {
                        Log.Error(error);
                        ExceptionDispatchInfo.Capture(error).Throw();
                    }
                    if (!string.IsNullOrEmpty(async.Callback))
                    {
                        var callback = type.GetMethods().First(m => m.Name == async.Callback);
                        callback.Invoke(target, callback.GetParameters().Length == 0 ? null : new[] { result });
                    }
                }));
            });
        }

        private static object[] Arguments(MethodInfo method, DependencyObject source, RoutedEventArgs args)
        {
            return method.GetParameters().Select(p =>
                p.ParameterType.IsInstanceOfType(args) ? args :
                p.ParameterType.IsInstanceOfType(source) ? source :
                p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
        }

        private static void SetEnabled(DependencyObject element, bool enabled)
        {
            var uiElement = element as UIElement;
            if (uiElement != null) uiElement.IsEnabled = enabled;
            var contentElement = element as ContentElement;
            if (contentElement != null) contentElement.IsEnabled = enabled;
        }
    }
}
