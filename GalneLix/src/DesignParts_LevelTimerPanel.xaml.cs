/*
 * Panel holding the levTimer drop-down; gcBase handles its visibility and border.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class LevelTimerPanel : gcBase
    {
        public LevelTimerPanel()
        {
            InitializeComponent();
        }
    }
}
