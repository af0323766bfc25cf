/*
 * The popup of the gas level sensor's choice: the level the sensor reads now and the thresholds of
 * the level lamps, live, beside the main window until closed.
 */
using System.Windows;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class VentanaEmergente_01 : Window
    {
        public VentanaEmergente_01()
        {
            InitializeComponent();
            DataContext = Dispaccio.Instance.ViewModelOneInstance;
        }
    }
}
