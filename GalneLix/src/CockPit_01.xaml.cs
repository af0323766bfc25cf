/*
 * The cockpit of distributions that name none: the link to the unit, the fuel in use (lamp lit on
 * gas) and the main readings of the unit (rpm, gas and manifold pressure, temperatures, gas level),
 * live from the view model.
 */
using System.Windows.Controls;

namespace GalneLix
{
    public partial class CockPit_01 : UserControl
    {
        public CockPit_01()
        {
            InitializeComponent();
        }
    }
}
