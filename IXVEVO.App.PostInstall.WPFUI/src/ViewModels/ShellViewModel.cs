using Caliburn.Core.Metadata;
using Caliburn.PresentationFramework.Actions;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.App.PostInstall.WPFUI.Localization;
using IXVEVO.App.PostInstall.WPFUI.Resources;
using IXVEVO.App.PostInstall.WPFUI.ViewModels.Interfaces;
using IXVEVO.CommonTools.CSI;
using CommonServiceLocator;
using System.Linq;
using System.Windows;

namespace IXVEVO.App.PostInstall.WPFUI.ViewModels
{
    /// <summary>
    /// Main Shell.
    /// </summary>
    [Singleton(typeof(IShellViewModel))]
    public class ShellViewModel : MultiPresenterManager, IShellViewModel
    {
        #region Member Variables

        /// <summary>
        /// Singleton gives one shell per container, so the static LocaleChanged handler below is
        /// added only once.
        /// </summary>
        private readonly IServiceLocator m_serviceLocator;
        private readonly IPostInstallManager m_postInstallManager;
        private IPresenter m_overlay;
        private IPresenter m_locSwicher;
        private ILogger m_logger;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the ShellViewModel class. Constructor.
        /// </summary>
        /// <param name="locator"></param>
        /// <param name="app"></param>
        /// <param name="logger"></param>
        public ShellViewModel(IServiceLocator locator, IPostInstallManager app, ILogger logger)
        {
            this.m_postInstallManager = app;
            this.m_serviceLocator = locator;
            this.m_logger = logger;

            // start listening for things that I care about
            RegisterForResourceEvents();
            // The resource manager is registered before the first read of CurrentLocale below, so
            // the initial direction follows the chosen locale.
            RegisterForAppEvents();

            UpdateTextFlowDirection(ResourceManagerService.CurrentLocale.RTL);
        }

        /// <summary>
        /// Register for event of interest
        /// </summary>
        private void RegisterForResourceEvents()
        {
            // Register ResourceManagers with the ResourceManagerService so that they can be swicthed when the user changes the locale
            ResourceManagerService.RegisterManager("UIStrings", UIStrings.ResourceManager, true);

            // Register for locale change events so we can change our view direction accordingly
            ResourceManagerService.LocaleChanged += (sender, e) => 
            {
                // The handler is never removed. It lives as long as ResourceManagerService and
                // keeps this shell reachable.
                UpdateTextFlowDirection(e.NewLocale.RTL);
            };
        }

        private void UpdateTextFlowDirection(bool rtl)
        {
            TextFlowDirection = rtl ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            // The TextFlowDirection setter raises nothing, so the notification here is what makes
            // the view switch between left-to-right and right-to-left.
            this.NotifyOfPropertyChanged(() => TextFlowDirection);

            m_logger.LogInfo(string.Format("CurrentLocale = {0}", ResourceManagerService.CurrentLocale.Name), LogCat.UserInterfaceView);
            m_logger.LogInfo(string.Format("TextFlowDirection = {0}", TextFlowDirection), LogCat.UserInterfaceView);
        }

        /// <summary>
        /// Register for events such as app installation complete
        /// </summary>
        private void RegisterForAppEvents()
        {
        }

        private void ShowAsOverlay(object presenter)
        {
            m_overlay = presenter as IPresenter;

            // Put the shell in overlay mode
            this.NotifyOfPropertyChanged(() => OverlayActive);
            this.NotifyOfPropertyChanged(() => Overlay);

            // When the overlay shuts down, we respond by setting the shell back to normal mode
            var candidate = presenter as IOverlay;
            // Only IOverlay presenters can clear themselves. Any other presenter stays as the
            // overlay until a different one replaces it.
            if (candidate != null)
                candidate.WasShutdown += (sender, e) => OnOverlayShutdown(candidate);
        }


        /// <summary>
        /// Here we respond to the overlay being shut down and clean up.
        /// </summary>
        /// <param name="overlay"></param>
        private void OnOverlayShutdown(IOverlay overlay)
        {
            // Ignores an overlay that has already been replaced, so its late shutdown does not
            // clear the newer overlay.
            if (overlay == m_overlay)
            {
                m_overlay = null;

                // Put the shell back into normal mode
                this.NotifyOfPropertyChanged(() => OverlayActive);
                this.NotifyOfPropertyChanged(() => Overlay);
            }
        }

        #endregion

        #region IPresenterHost Members

        /// <summary>
        /// Shows the post install view, then initializes the shell.
        /// </summary>
        public override void Initialize()
        {
            // The post install screen is opened before the base initialization runs.
            Show<PostInstallViewModel>();
            base.Initialize();
        }

        /// <summary>
        /// Displays the specified presenter; determines whether or not to display as an overlay
        /// </summary>
        /// <typeparam name="T">The type of presenter to show</typeparam>
        /// <remarks>
        /// This is used to determine whether or not to treat the presenter as an overlay,
        /// or a page; all results are ignored.
        /// </remarks>
        public virtual void Show<T>()
            where T : IPresenter
        {
            // the service locator will see if we have a registered instance
            // of T, otherwise it will create one because of the ImplementedByAttribute
            T screen = m_serviceLocator.GetInstance<T>();

            // if it's an overlay, show it as the overlay,
            // otherwise just open it like we normally would
            if (screen is IOverlay)
            {
                // Any type implementing IOverlay goes to the single overlay slot and replaces the
                // current overlay. Other presenters are opened as pages.
                ShowAsOverlay(screen);
            }
            else
            {
                this.Open(screen);
            }
        }


        /// <summary>
        /// Displays the specified presenter as an overlay
        /// </summary>
        /// <typeparam name="T">The type of presenter to show</typeparam>
        /// <remarks>
        /// This makes sure it's treated as an overlay.
        /// </remarks>
        public void ShowOverlay<T>()
            where T : IPresenter
        {
            // the service locator will see if we have a registered instance
            // of T, otherwise it will create one because of the ImplementedByAttribute
            T screen = m_serviceLocator.GetInstance<T>();
            ShowAsOverlay(screen);
        }


        /// <summary>
        /// The current overlay; this is used to bind to the overlay container
        /// </summary>
        public IPresenter Overlay
        {
            get { return m_overlay; }
        }


        /// <summary>
        /// Whether or not we're in overlay mode
        /// </summary>
        public bool OverlayActive
        {
            get { return Overlay != null; }
        }


        private FlowDirection textFlowDirection;
        public FlowDirection TextFlowDirection
        {
            get { return textFlowDirection; }
            set
            {
                textFlowDirection = value;
            }
        }

        /// <summary>
        /// The title of the application, taken from the PostInstallManager.
        /// </summary>
        public string ApplicationTitle
        {
            get { return this.m_postInstallManager.Title; }
        }

        public IPresenter LocSwitcher
        {
            get { return m_locSwicher; }
        }

        #endregion

        /// <summary>
        /// Shows the locale switcher, or shuts it down if it is already shown.
        /// </summary>
        [AsyncAction(BlockInteraction = true)]
        public void ShowLocSwitcher()
        {
            // Toggles the switcher: the first call creates it, and the next call shuts it down.
            // The field is cleared only by the WasShutdown handler attached at creation.
            switch (m_locSwicher)
            {
                case null:
                    m_locSwicher = m_serviceLocator.GetInstance<LocSwitcherViewModel>();
                    ((IOverlay)m_locSwicher).WasShutdown += (sender, e) =>
                    {
                        m_locSwicher = null;
                        this.NotifyOfPropertyChanged(() => LocSwitcher);
                    };
                    this.NotifyOfPropertyChanged(() => LocSwitcher);
                    break;

                default:
                    m_locSwicher.Shutdown();
                    break;
            }
        }
    }
}
