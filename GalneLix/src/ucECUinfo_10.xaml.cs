/*
 * The start screen of the simulated unit: the values its update button reads again (injection
 * time and the OBD PID values) and the state of the link.
 */
using System.Windows.Controls;

namespace GalneLix
{
    public partial class ucECUinfo_10 : UserControl
    {
        public ucECUinfo_10()
        {
            InitializeComponent();
        }
    }
}
