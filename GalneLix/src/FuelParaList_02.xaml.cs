/*
 * ViewBase view whose code-behind only loads its XAML, with no other logic.
 */
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for FuelParaList_02.xaml
    /// </summary>
    public partial class FuelParaList_02 : ViewBase
    {
        public FuelParaList_02()
        {
            InitializeComponent();
        }
    }
}
