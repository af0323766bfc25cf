/*
 * Holds just an empty MainBorder border; the constructor loads the markup and does nothing more.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderTileGroupView.xaml
    /// </summary>
    public partial class BorderTileGroupView : gcBase
    {

        public BorderTileGroupView()
        {
            InitializeComponent();            
        }

    }
}
