/*
 * Empty bordered panel; gcBase sets its visibility and border colour.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class SimpleBorderPanelD : gcBase
    {
        public SimpleBorderPanelD()
        {
            InitializeComponent();
        }
    }
}
