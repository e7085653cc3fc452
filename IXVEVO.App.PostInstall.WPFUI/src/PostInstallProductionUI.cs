/*
 * Hosts App as an IUserInterface. Start builds App from the container and blocks in app.Run until
 * the dispatcher stops. It raises Started from the Startup event and Ended after Run returns.
 * Shutdown may be called from any thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.App.PostInstall.WPFUI
{
    public class PostInstallProductionUI : IUserInterface
    {
        public PostInstallProductionUI(IDIContainer container)
        {
            Container = container;
        }

        #region implement IUserInterface Interface

        public string Name => "Post Install Manager App UI";
        public int Start()
        {
            App app = new App(Container);
            app.Startup += (sender, e) => { Started?.Invoke(this, EventArgs.Empty); };
            
            app.Run();

            Ended?.Invoke(this, EventArgs.Empty);
            Result = 0;
            return (int)Result;
        }

        public event EventHandler Started;

        public event EventHandler Ended;

        public void Shutdown()
        {
            ManualResetEvent evtShutdown = new ManualResetEvent(false);
            // Attached before shutdown starts, so the signal cannot be missed.
            Application.Current.Dispatcher.ShutdownFinished += (sender, arguments)
                => evtShutdown.Set();
            if (Application.Current.CheckAccess())
            {
                // thread is UI thread
                Application.Current.Shutdown();
                // On the UI thread, shutdown is only started, and the method returns without
                // waiting on evtShutdown.
                return;
            }
            else
            {
                // thread is a different thread; call on UI thread
                Application.Current.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Input);
            }

            // From another thread, shutdown is queued at Input priority, and the caller blocks
            // here until ShutdownFinished fires.
            evtShutdown.WaitOne();
        }

        #endregion
        public IDIContainer Container { get; private set; }
        public int? Result { get; private set;}
    }

}
