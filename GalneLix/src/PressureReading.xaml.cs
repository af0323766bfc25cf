/*
 * Shows the gas pressure and the manifold pressure (MAP) as the unit reads them now, live, until
 * the user confirms with OK (RequestPressureReading waits for it).
 */
using System;
using System.Windows;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class PressureReading : Window
    {
        public PressureReading()
        {
            InitializeComponent();
            DataContext = Dispaccio.Instance.ViewModelOneInstance;
        }

        private void btnOK_OnBtnClick(object sender, EventArgs e)
        {
            DialogResult = true;
        }
    }
}
