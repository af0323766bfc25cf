/*
 * Holds only an empty Border named RootBorder; the constructor loads that markup and adds nothing
 * else.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderSpacerGroup.xaml
    /// </summary>
    public partial class BorderSpacerGroup : gcBase
    {
        public BorderSpacerGroup()
        {
            InitializeComponent();
        }
    }
}
