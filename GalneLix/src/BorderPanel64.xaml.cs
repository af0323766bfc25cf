/*
 * Builds the framed group declared in its markup; the constructor only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanel64.xaml
    /// </summary>
    public partial class BorderPanel64 : gcBase
    {
        public BorderPanel64()
        {
            InitializeComponent();
        }
    }
}
