/*
 * Same layout as LineList_02, a ucLineControl and a MultiplierControl in one grid, with no logic
 * beyond loading.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for LineList_01.xaml
    /// </summary>
    public partial class LineList_01 : ViewBase
    {
        public LineList_01()
        {
            InitializeComponent();
        }
    }
}
