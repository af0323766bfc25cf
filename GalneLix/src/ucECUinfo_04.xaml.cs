/*
 * The unit's firmware beside the newest available: firmware and loader it holds against the newest
 * firmware and loader, the newest marked in the colour of the update it calls for, and the kit.
 */
using System.Windows.Controls;

namespace GalneLix
{
    public partial class ucECUinfo_04 : UserControl
    {
        public ucECUinfo_04()
        {
            InitializeComponent();
        }
    }
}
