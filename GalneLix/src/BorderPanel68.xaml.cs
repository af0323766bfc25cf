/*
 * Builds the framed group declared in its markup; the constructor only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanel68.xaml
    /// </summary>
    public partial class BorderPanel68 : gcBase
    {
        public BorderPanel68()
        {
            InitializeComponent();
        }
    }
}
