using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using IXVEVO.UserInterface.CSI.ViewModel;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Threading;
using IXVEVO.InstallManager.CSI;
using IXVEVO.CommonTools.CSI;
using CommonServiceLocator;
using IXVEVO.UserInterface.CSI.Localization;

namespace IXVEVO.UserInterface.CSI.View
{
    using IXVEVO.UserInterface.CSI.ViewModel.Commands;

    /// <summary>
    /// Interaction logic for CSIView.xaml
    /// </summary>
    public partial class CSIView : Window
    {
        #region Pinvoke code for Window

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount(IntPtr hMenu);

        [DllImport("user32.dll")]
        private static extern bool DrawMenuBar(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);
        #endregion
        #region private variables

        private ILogger m_logger = null;
        private IInstallManager m_installManager = null;
        private IInstallOptions m_options = null;
        private IServiceLocator m_serviceLocator = null;
        private IProcessStart m_processStart = null;
        private readonly CSIViewModel m_csiViewModel     = null;
        /// <summary>
        /// Started only by a close request outside a documentation-only install. Its ticks drive
        /// the delayed shutdown in Waiting.
        /// </summary>
        private DispatcherTimer waitTimer = new DispatcherTimer();
        /// <summary>
        /// Counts Waiting ticks. It is never reset, so the delay runs once per window.
        /// </summary>
        private int                 m_count              = 0;
        /// <summary>
        /// With MF_BYPOSITION, RemoveMenu treats its position argument as a zero-based index, not a
        /// command ID.
        /// </summary>
        private const int           MF_BYPOSITION        = 0x400;
        private const int           MF_REMOVE            = 0x1000;
        private IntPtr m_handle = IntPtr.Zero;
        #endregion
        #region constructor/destructor
        /// <summary>
        /// The view model's events are wired before InitializeComponent. The navigation list is
        /// cleared only after it, because MoreOptionsList is created there.
        /// </summary>
        public CSIView(ILogger logger, IInstallManager installManager, IInstallOptions options, IServiceLocator serviceLocator, IProcessStart processStart)
        {
            m_logger = logger;
            m_installManager = installManager;
            m_options = options;
            m_serviceLocator = serviceLocator;
            m_processStart = processStart;
            m_handle = IntPtr.Zero;

            m_csiViewModel = new CSIViewModel(m_logger, m_installManager, m_options, m_serviceLocator, m_processStart);
            this.DataContext = m_csiViewModel;
            m_csiViewModel.RequestClose += this.OnViewModelRequestClose;
            // Cancel and close requests share one handler, so both end in the same shutdown path.
            m_csiViewModel.RequestCancel += this.OnViewModelRequestClose;
            m_csiViewModel.SetFocusToBackButton += this.OnSetFocusToBackButton;
            m_csiViewModel.SetFocusToNextButton += this.OnSetFocusToNextButton;
            m_csiViewModel.ResetNavigationPages += this.OnResetNavigationPages;

            InitializeComponent();
          
            // Turn on 20 fps animation frames.  According to msdn data binding animations default to 8 fps.
            Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = 20 });

            // subscribe to the loaded event
            Loaded +=
                (s, e) =>
                {
                    // Disable the title bar close button because we don't support close until after install begins.
                    DisableCloseButton(Handle);
                };

            // subscribe to the locale changed event            
            LocaleChangedEventHander handler = (s, e) =>
            {
                // Handle changed to the right to left setting.
                FlowDirection = e.NewLocale.RTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            };
            // The static event keeps a reference to this window through the handler, and flips
            // FlowDirection for right-to-left locales.
            ResourceManagerService.LocaleChanged += handler;

            // Un Select Navigation pages unless this is a documentation only install
            if (!m_csiViewModel.IsDocumentationOnlyInstall)
            {
                // A documentation-only install keeps its navigation selection. Every other install
                // starts with nothing selected.
                UnSelectNavigationPages();
            }
        }

        /// <summary>
        /// Sets focus to Back Button
        /// 
        /// Called from viewmodel to support tabbing requirements.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSetFocusToBackButton( object sender, EventArgs e)
        {
            // Sets logical focus in the window's focus scope. Keyboard focus follows only while
            // the window is active.
            FocusManager.SetFocusedElement(this, btnBack);
        }

        /// <summary>
        /// Sets focus to Next Button
        /// 
        /// Called from viewmodel to support tabbing requirements.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSetFocusToNextButton(object sender, EventArgs e)
        {
            FocusManager.SetFocusedElement(this, btnNext);
        }

        /// <summary>
        /// UnSelect Items in the Navigation Pages
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResetNavigationPages(object sender, EventArgs e)
        {
            UnSelectNavigationPages();
        }

        /// <summary>
        /// UnSelect Items in the Navigation Pages. The flag is set only when a selection is
        /// cleared, since only then does a SelectionChanged come to NavButtonSelected to clear it.
        /// </summary>
        private void UnSelectNavigationPages()
        {
            m_csiViewModel.NavigationPagesUnSelectAll = MoreOptionsList.SelectedItems.Count > 0;
            MoreOptionsList.UnselectAll();
        }

        #endregion
        #region event handlers

        /// <summary>
        /// Shutdown.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewModelRequestClose( object sender, EventArgs e)
        {
            try
            {
                // A documentation-only install quits at once. Any other install shuts down only
                // after the timer delay.
                if (m_csiViewModel.IsDocumentationOnlyInstall)
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    waitTimer.Interval = TimeSpan.FromMilliseconds( 1000);
                    // Each call adds another Tick handler. A repeated close or cancel request
                    // therefore advances m_count more than once per tick and shortens the delay.
                    waitTimer.Tick += this.Waiting;
                    waitTimer.Start();
                }
            }
            catch (Exception ex)
            {
                m_logger.LogError(string.Format("{0}{1}", ex.Message, "Exception caught while attempting to shutdown UI."), LogCat.UI);
            }
        }

        /// <summary>
        /// Window wait for maximum of five seconds before exit.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Waiting(object sender, EventArgs e)
        {
            // Ticks 1 to 5 raise m_count to 5, and the sixth tick shuts down, about six seconds
            // after the timer starts.
            if (m_count == 5)
            {
                waitTimer.Stop();
                Application.Current.Shutdown();
            }
            else
            {
                m_count++;
                m_logger.LogVerbose(string.Format("Waiting to exit.  Count = {0}", m_count), LogCat.UI, LogVerb.TraceAndWriteToFile);
            }
        }

        /// <summary>
        /// Minimize.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedEventArgs"></param>
        private void OnMinimize( object sender, RoutedEventArgs routedEventArgs)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Window drag start.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="mouseButtonEventArgs"></param>
        private void OnDragStart( object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // DragMove needs the left button held down. That holds because it is wired to
            // MouseLeftButtonDown on the title bar grid.
            DragMove();
        }

        /// <summary>
        /// Event is fired when cancel button is pressed, and will ask for confirmation if the install is valid and in a state where a cancel
        /// is appropriate.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void CloseCmdExecuted( Object target, ExecutedRoutedEventArgs e)
        {
            string commandName = ((System.Windows.Input.RoutedCommand)(e.Command)).Name;
            string nameTarget = ((FrameworkElement)target).Name;
            // "xClose" names the title bar button, and the same source string is passed to
            // CanCancelInstall.
            m_csiViewModel.CancelInstall("xClose");
        }

        /// <summary>
        /// Query to test whether close button should be enabled or not.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseCmdCanExecute( object sender, CanExecuteRoutedEventArgs e)
        {
            // Sets the enabled state of the xClose button through the Close command binding.
            e.CanExecute = m_csiViewModel.CanCancelInstall("xClose");
        }

        /// <summary>
        /// Closing process may not always be allowed that's why this event is canceled until it is vaild
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing( object sender, CancelEventArgs e)
        {
            // Every close, including the one from the system, is refused until the view model
            // reports that the install is closing.
            if ( !m_csiViewModel.IsClosingInstall)
            {
                e.Cancel = true;
            }
        }
        #endregion
        #region pinvoke

        /// <summary>
        /// Handle for the Window.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // IntPtr.Zero means no HWND has been cached yet. The helper returns Zero before
                // the window source exists, so the lookup repeats until a real handle is read, as
                // in Loaded.
                if (IntPtr.Zero == m_handle)
                {
                    WindowInteropHelper window = new WindowInteropHelper( this);
                    m_handle = window.Handle;
                }
                return m_handle;
            }
        }

        /// <summary>
        /// Disables the close button on the window.
        /// </summary>
        /// <param name="hwnd"></param>
        public static void DisableCloseButton(IntPtr hwnd)
        {
            // With bRevert false, this returns the window's own copy of the system menu, which can
            // be changed.
            IntPtr hMenu = GetSystemMenu(hwnd, false);
            if (hMenu != IntPtr.Zero)
            {
                int n = GetMenuItemCount(hMenu);
                // The last item is removed first so the index of the item before it stays valid. n
                // must be at least 2 for both removals to reach real items.
                if (n > 0)
                {
                    //remove Close menu item and separator
                    RemoveMenu(hMenu, (uint)n - 1, MF_BYPOSITION | MF_REMOVE);
                    RemoveMenu(hMenu, (uint)n - 2, MF_BYPOSITION | MF_REMOVE);
                    // The menu change is not shown until the bar is redrawn.
                    DrawMenuBar(hwnd);
                }
            }
        }
        #endregion

        #region code behind for window

        #region private member variables

        private EventHandler m_itemsCurrentChanged;

        #endregion

        #region public events

        /// <summary>
        /// Is fired when a currentitem in a list gets chanaged
        /// </summary>
        public EventHandler OnItemsCurrentChanged
        {
            get { return m_itemsCurrentChanged; }
            set { m_itemsCurrentChanged = value; }
        }

        #endregion

        #endregion
    }
}
