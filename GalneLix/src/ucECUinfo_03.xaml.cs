/*
 * The unit on the start screen with the cylinder warning: firmware it holds, kit, number of
 * cylinders, user level in use, and the newest firmware available, marked in the colour of the
 * update it calls for (none, optional, mandatory).
 */
using System.Windows.Controls;

namespace GalneLix
{
    public partial class ucECUinfo_03 : UserControl
    {
        public ucECUinfo_03()
        {
            InitializeComponent();
        }
    }
}
