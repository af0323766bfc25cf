/*
 * Builds one empty Border named RootBorder from markup; it sets no visibility and holds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderHiddenGroup.xaml
    /// </summary>
    public partial class BorderHiddenGroup : gcBase
    {
        public BorderHiddenGroup()
        {
            InitializeComponent();
        }
    }
}
