/*
 * Builds the framed group declared in its markup; the constructor only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanel70.xaml
    /// </summary>
    public partial class BorderPanel70 : gcBase
    {
        public BorderPanel70()
        {
            InitializeComponent();
        }
    }
}
