/*
 * Bootstraps the WPF application: the constructor takes the logger, process starter, post-install
 * manager and web link launcher from the passed IDIContainer and registers them in the Unity
 * container built by CreateContainer. It then sets culture and language defaults and replaces the
 * merged style dictionaries. The manager's RequestShutdown event stops the dispatcher.
 * CreateRootModel enables binder conventions and resolves ShellViewModel as the root.
 * CreateContainer must have assigned _unityContainer before the constructor body registers into
 * it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Caliburn.Core.Logging;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.CommonTools.CSI;
using IXVEVO.App.PostInstall.WPFUI.ViewModels;
using CommonServiceLocator;
using Unity;
using Caliburn.Unity;

namespace IXVEVO.App.PostInstall.WPFUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        private readonly IDIContainer _diContainer;
        IUnityContainer _unityContainer;
        private readonly IPostInstallManager _postInstallManager;
        private readonly ILogger _logger;
        private readonly IProcessStart _processStart;
        
        public App(IDIContainer container )
        {
            _diContainer = container;
            _logger = container.Resolve<ILogger>();
            _processStart = container.Resolve<IProcessStart>();
            _postInstallManager = container.Resolve<IPostInstallManager>();
            // A raised RequestShutdown ends the dispatcher loop through OnRequestShutdown.
            _postInstallManager.RequestShutdown += OnRequestShutdown;
            
            // Make container objects available for UI element constructors, like the View-layer WebBrowser
            _unityContainer.RegisterInstance(typeof(IDIContainer), _diContainer);
            _unityContainer.RegisterInstance(typeof(IPostInstallManager), _postInstallManager);
            IWebLinkLauncher webLinkLauncher =container.Resolve<IWebLinkLauncher>();
            _unityContainer.RegisterInstance(typeof(IWebLinkLauncher), webLinkLauncher);
            _unityContainer.RegisterInstance(typeof(ILogger), _logger);
            CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture; 
            
            if (currentCulture !=null)
            {
                // The current culture is copied onto this thread's culture and UI culture, so
                // formatting and resource lookups agree.
                Thread.CurrentThread.CurrentCulture = currentCulture;
                Thread.CurrentThread.CurrentUICulture = currentCulture;
                _logger.LogInfo($"CurrentInfo.CurrentCulture = {currentCulture}", LogCat.UI);
            }
            else
            {
                _logger.LogInfo($"CurrentInfo.CurrentCulture = null", LogCat.UI);
            }

            // WPF elements default their Language to en-US for binding conversions, so overriding
            // it with the current IETF tag, e.g. de-DE, makes them format with the current
            // culture. A second override for the same type throws.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("/fenneVan;component/Resources/Styles/CommonStyles.xaml",UriKind.Relative);
            // Clearing first leaves CommonStyles.xaml as the only merged dictionary.
            Application.Current.Resources.MergedDictionaries.Clear();
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            
        }

        void OnRequestShutdown(object sender, EventArgs e)
        {
            // Stopping the dispatcher makes app.Run in PostInstallProductionUI.Start return.
            this.Dispatcher.InvokeShutdown();
        }

        protected override object CreateRootModel()
        {
            // The cast throws InvalidCastException if the registered IBinder is not a
            // DefaultBinder.
            DefaultBinder binder = (DefaultBinder) Container.GetInstance<IBinder>();
            binder.EnableBindingConventions();
            binder.EnableMessageConventions();
            return Container.GetInstance<ShellViewModel>();
        }

        // use unity container instead
        protected override IServiceLocator CreateContainer()
        {
            // Kept in a field so the constructor can register straight into Unity; the adapter
            // exposes the same container as an IServiceLocator.
            _unityContainer = new UnityContainer();
            return new UnityAdapter(_unityContainer);
        }

    }
}
