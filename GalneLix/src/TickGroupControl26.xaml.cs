/*
 * Single scroll-bar panel that, on first load outside the designer, flags the tick parameter for
 * delayed writing, hides itself and applies the user level.
 */
using System.ComponentModel;


namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per TickGroupControl26.xaml
    /// </summary>
    public partial class TickGroupControl26
    {
        public TickGroupControl26()
        {
            this.InitializeComponent();
        }

        public override void gcBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                if (DesignerProperties.GetIsInDesignMode(this)) return;
                // Set on the shared view model instance, so it affects every user of
                // TICKBADBIT_EX.
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.TICKBADBIT_EX.DelayWriteIntoECU = true;
                this.Visibility = System.Windows.Visibility.Hidden;
                VerifyUserLevel();
            }
        }
    }
}
