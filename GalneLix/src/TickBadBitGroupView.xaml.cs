/*
 * Group panel that, on its first load outside the designer, marks the shared TICKBADBIT_EX
 * parameter for delayed writing to the unit and then hides itself along with all of its controls.
 */
using Seltefen;
using Seltefen.Priv;
using Seltefen.ViewModels;
using System.ComponentModel;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per TickBadBitGroupView.xaml
    /// </summary>
    public partial class TickBadBitGroupView : gcBase
    {

        public TickBadBitGroupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Overrides the gcBase handler without calling the base version.
        /// </summary>
        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The loaded flag makes this run once, although WPF raises Loaded each time the panel
            // re-enters the visual tree.
            if (!loaded)
            {
                loaded = true;
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    Dispaccio.Instance.ViewModelOneInstance.TICKBADBIT_EX.DelayWriteIntoECU = true;
                    // Hidden keeps the panel's layout space, unlike Collapsed.
                    this.Visibility = Visibility.Hidden;
                    VerifyUserLevel();
                }
            }
        }

    }
}
