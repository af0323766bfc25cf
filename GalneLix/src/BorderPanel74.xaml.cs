/*
 * Builds the framed group declared in its markup; the constructor only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanel74.xaml
    /// </summary>
    public partial class BorderPanel74 : gcBase
    {
        public BorderPanel74()
        {
            InitializeComponent();
        }
    }
}
