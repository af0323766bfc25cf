/*
 * Refreshes a bordered panel's background from the shared view model's step brush every 500 ms
 * while the control is visible. Showing the control starts a thread-pool timer, and hiding it
 * disposes the timer. Each tick pauses the timer, updates the brush on the UI thread, then
 * restarts the timer.
 */
namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BlinkingStatusGroup.xaml
    /// </summary>
    public partial class BlinkingStatusGroup : gcBase
    {
        private System.Threading.Timer timer;
        private BrushNameToBrushConverter brushConverter = new BrushNameToBrushConverter();

        bool isWhite = true;

        public BlinkingStatusGroup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pausing first stops ticks from queuing behind a slow UI-thread update. The pause reads
        /// the field once and ignores a timer that hiding disposed in between; the resume runs on
        /// the UI thread, like hiding, so its null check covers a tick that arrives after hiding.
        /// </summary>
        private void CheckStatus(object stateInfo)
        {
            //Blocco il timer
            System.Threading.Timer t = timer;
            try
            {
                if (t != null)
                    t.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }
            catch (System.ObjectDisposedException) { }

            // Invoke is required because brd belongs to the UI thread and this callback runs on a
            // pool thread.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                //Aggiorno lo sfondo del bordo
                if (isWhite == true)
                    brd.Background = (System.Windows.Media.Brush)brushConverter.Convert(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ADAPTIVITYSTEP_EX.Brush, null, null, null);
                else
                    brd.Background = (System.Windows.Media.Brush)brushConverter.Convert(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ADAPTIVITYSTEP_EX.Brush, null, null, null);

                isWhite = !isWhite;

                //Riprendo il timer
                if (timer != null)
                    timer.Change(500, 500);
            }));
        }



        private void gcBase_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            if ((bool)e.NewValue)
            {
                timer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckStatus), null, 500, 500);
            }
            else
            {
                timer.Dispose();
                timer = null;
            }
        }
    }
}
