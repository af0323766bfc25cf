/*
 * The compensation tables of the correction screen, one tab each: water temperature, gas
 * temperature, gas pressure and multiair. The table of the chosen tab is read from the model when
 * it shows.
 */
using System.Windows.Controls;

namespace GalneLix
{
    public partial class ucCompsControl03 : UserControl
    {
        public ucCompsControl03()
        {
            InitializeComponent();
        }
    }
}
