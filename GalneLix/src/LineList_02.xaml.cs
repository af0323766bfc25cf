/*
 * Hosts a ucLineControl and a MultiplierControl in one grid; the constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for LineList_02.xaml
    /// </summary>
    public partial class LineList_02 : ViewBase
    {
        public LineList_02()
        {
            InitializeComponent();
        }
    }
}
