/*
 * A ViewBase screen holding only the empty GrdMain grid; its constructor just loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for LineMap_50.xaml
    /// </summary>
    public partial class LineMap_50 : ViewBase
    {
        public LineMap_50()
        {
            InitializeComponent();
        }
    }
}
