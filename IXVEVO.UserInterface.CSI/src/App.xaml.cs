/*
 * Boots the WPF installer interface: the App constructor pins the thread culture and the default
 * WPF element language to the current culture, replaces the application's merged resources with a
 * shared style dictionary, then builds the CSIView window and runs it. Because Run blocks until
 * the window's message loop ends, construction returns only after the interface closes.
 */
using System;
using System.Windows;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallManager.CSI;
using IXVEVO.UserInterface.CSI.View;
using System.Threading;
using System.Globalization;
using System.Windows.Markup;

namespace IXVEVO.UserInterface.CSI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : CaliburnApplication
    {
        private readonly ILogger m_logger;
        private readonly IInstallManager m_installManager;
        private readonly IInstallOptions m_options;
        /// <summary>
        /// Public and static so code outside App can resolve services from the Caliburn container
        /// captured in the constructor.
        /// </summary>
        public static CommonServiceLocator.IServiceLocator m_serviceLocator;
        private IProcessStart m_processStart;
        private CSIView m_csiView;
        public App(ILogger logger, IInstallManager installManager, IInstallOptions options, IProcessStart processStart)
        {
            m_logger = logger;
            m_installManager = installManager;
            m_options = options;
            m_serviceLocator = Container;
            m_processStart = processStart;
            CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            if (cultureInfo != null)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
                m_logger.LogVerbose ("Current UI Culture: " + Thread.CurrentThread.CurrentUICulture, LogCat.BootCulture, LogVerb.Starts);
            }
                      
            // WPF elements otherwise default to an en-US language tag, so bindings would format
            // numbers and dates as en-US whatever the thread culture set above.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            ResourceDictionary newDictionary = new ResourceDictionary();

            newDictionary.Source =new Uri("/zenroTor;component/Resources/Styles/Shared.xaml",UriKind.Relative);
            // Clearing first leaves the shared style dictionary as the only merged dictionary.
            Application.Current.Resources.MergedDictionaries.Clear();
            Application.Current.Resources.MergedDictionaries.Add(newDictionary);
            // The view gets the same logger, install manager, options, locator and process starter
            // that App received, so both work on one shared state.
            m_csiView = new CSIView(m_logger, m_installManager, m_options, m_serviceLocator, m_processStart);
            Application.Current.Run(m_csiView);
        }
    }   
}
