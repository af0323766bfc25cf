/*
 * Panel holding the TempFineGas drop-down; gcBase handles its visibility and border.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class FineGasTempPanel : gcBase
    {
        public FineGasTempPanel()
        {
            InitializeComponent();
        }
    }
}
