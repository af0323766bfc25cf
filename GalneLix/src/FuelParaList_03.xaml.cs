/*
 * ViewBase view whose code-behind only loads its XAML, with no added logic.
 */
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for FuelParaList_03.xaml
    /// </summary>
    public partial class FuelParaList_03 : ViewBase
    {
        public FuelParaList_03()
        {
            InitializeComponent();
        }
    }
}
