/*
 * Spins the SpinnerRotate transform while the control is loaded, driven by a 100 ms
 * System.Timers.Timer created on Loaded and torn down on Unloaded. Each tick marshals to the UI
 * thread and adds 30 degrees, so a full turn takes twelve ticks.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for ProgressAnimation.xaml
    /// </summary>

    public partial class ProgressAnimation : UserControl
    {
        private Timer timer;
        
        private delegate void VoidDelegete();
        
        public ProgressAnimation()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            
            // Clearing any earlier timer first means a repeated Loaded never leaves two timers
            // running.
            StopTimer();
            timer = new Timer(100);
            timer.Elapsed += OnTimerElapsed;
            timer.Start();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            StopTimer();
        }

        private void StopTimer()
        {
            if (timer == null) return;
            timer.Stop();
            timer.Elapsed -= OnTimerElapsed;
            // The field returns to null, so a later StopTimer call returns at once.
            timer.Dispose();
            timer = null;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a pool thread, so the angle change runs through the dispatcher, and
            // Invoke waits until the UI thread has run it.
            rotationCanvas.Dispatcher.Invoke(new VoidDelegete (
                delegate
                {
                    SpinnerRotate.Angle += 30;
                    // Wraps the angle, for example 330 plus 30 gives 360, which is reset to 0.
                    if (SpinnerRotate.Angle == 360) SpinnerRotate.Angle = 0;
                }
                ),null);
        }
    }
}
