/*
 * ViewBase view whose code-behind only loads its XAML, with no other logic.
 */
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for FuelParaList_50.xaml
    /// </summary>
    public partial class FuelParaList_50 : ViewBase
    {
        public FuelParaList_50()
        {
            InitializeComponent();
        }
    }
}
