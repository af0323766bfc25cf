/*
 * Empty bordered panel; gcBase sets its visibility and border colour.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class SimpleBorderPanelB : gcBase
    {
        public SimpleBorderPanelB()
        {
            InitializeComponent();
        }
    }
}
