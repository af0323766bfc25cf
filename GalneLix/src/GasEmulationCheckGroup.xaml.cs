/*
 * Frames a single ucParaLabelCheckDx field, AbilEmuLevelGas, in a Border; the constructor just
 * loads it.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GasEmulationCheckGroup.xaml
    /// </summary>
    public partial class GasEmulationCheckGroup : gcBase
    {
        public GasEmulationCheckGroup()
        {
            InitializeComponent();
        }
    }
}
