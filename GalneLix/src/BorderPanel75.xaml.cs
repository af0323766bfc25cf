/*
 * Builds the framed group declared in its markup; the constructor only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanel75.xaml
    /// </summary>
    public partial class BorderPanel75 : gcBase
    {
        public BorderPanel75()
        {
            InitializeComponent();
        }
    }
}
