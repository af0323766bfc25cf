/*
 * Content-free panel made of one Border named RootBorder, built by InitializeComponent and nothing
 * more.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanelGroup.xaml
    /// </summary>
    public partial class BorderPanelGroup : gcBase
    {
        public BorderPanelGroup()
        {
            InitializeComponent();
        }
    }
}
