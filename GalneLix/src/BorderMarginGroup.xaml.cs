/*
 * Shows a single Border with no content; construction just runs InitializeComponent to build it.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderMarginGroup.xaml
    /// </summary>
    public partial class BorderMarginGroup : gcBase
    {
        public BorderMarginGroup()
        {
            InitializeComponent();
        }
    }
}
