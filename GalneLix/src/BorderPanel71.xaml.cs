/*
 * Builds the framed group declared in its markup; the constructor only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanel71.xaml
    /// </summary>
    public partial class BorderPanel71 : gcBase
    {
        public BorderPanel71()
        {
            InitializeComponent();
        }
    }
}
