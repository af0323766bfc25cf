/*
 * Empty framed panel: its markup is one child-less Border, and there is no logic beyond loading
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderFrameGroup.xaml
    /// </summary>
    public partial class BorderFrameGroup : gcBase
    {
        public BorderFrameGroup()
        {
            InitializeComponent();
        }
    }
}
