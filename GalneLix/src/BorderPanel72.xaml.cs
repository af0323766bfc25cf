/*
 * Builds the framed group declared in its markup; the constructor only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanel72.xaml
    /// </summary>
    public partial class BorderPanel72 : gcBase
    {
        public BorderPanel72()
        {
            InitializeComponent();
        }
    }
}
