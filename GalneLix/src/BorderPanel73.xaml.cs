/*
 * Builds the framed group declared in its markup; the constructor only loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderPanel73.xaml
    /// </summary>
    public partial class BorderPanel73 : gcBase
    {
        public BorderPanel73()
        {
            InitializeComponent();
        }
    }
}
