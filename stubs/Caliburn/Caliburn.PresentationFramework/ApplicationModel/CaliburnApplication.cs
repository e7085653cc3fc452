// Stand-in for Caliburn 1.x Caliburn.PresentationFramework.ApplicationModel.CaliburnApplication.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Caliburn.Core;
using Caliburn.Core.Metadata;
using Caliburn.PresentationFramework.Screens;
using CommonServiceLocator;

namespace Caliburn.PresentationFramework.ApplicationModel
{
    /// <summary>
    /// A WPF application whose constructor creates the container and configures it with the binder
    /// and the [Singleton]/[PerRequest] classes of SelectAssemblies(). On startup the root model from
    /// CreateRootModel(), if any, is shown in its view.
    /// </summary>
    public class CaliburnApplication : Application
    {
        public CaliburnApplication()
        {
            Container = CreateContainer();
            var configurator = Container as IConfigurator;
            if (configurator != null) configurator.ConfigureWith(SelectComponents());
        }

        public IServiceLocator Container { get; private set; }

        protected virtual IServiceLocator CreateContainer()
        {
            return new SimpleContainer();
        }

        /// <summary>The entry assembly and the assembly of this application class.</summary>
        protected virtual Assembly[] SelectAssemblies()
        {
            return new[] { Assembly.GetEntryAssembly(), GetType().Assembly }.Where(a => a != null).Distinct().ToArray();
        }

        protected virtual object CreateRootModel()
        {
            return null;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var rootModel = CreateRootModel();
            if (rootModel == null) return;

            var view = ViewLocator.LocateView(rootModel) as DependencyObject;
            var window = view as Window ?? new Window { Content = view ?? rootModel };
            Container.GetInstance<IBinder>().Bind(rootModel, view ?? window);
            var presenter = rootModel as IPresenter;
            if (presenter != null)
            {
                presenter.Activate();
                window.Closed += (sender, args) => presenter.Shutdown();
            }
            window.Show();
        }

        private IEnumerable<ComponentInfo> SelectComponents()
        {
            yield return new ComponentInfo { Service = typeof(IBinder), Implementation = typeof(DefaultBinder), Lifetime = ComponentLifetime.Singleton };
            foreach (var assembly in SelectAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types.Where(t => t.IsClass && !t.IsAbstract))
                    foreach (ComponentAttribute attribute in type.GetCustomAttributes(typeof(ComponentAttribute), false))
                        yield return attribute.GetComponentInfo(type);
            }
        }
    }
}
