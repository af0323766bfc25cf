/*
 * Empty bordered panel; gcBase sets its visibility and border colour.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class SimpleBorderPanelC : gcBase
    {
        public SimpleBorderPanelC()
        {
            InitializeComponent();
        }
    }
}
