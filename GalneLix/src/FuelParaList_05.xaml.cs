/*
 * Fuel parameter list view on ViewBase; its XAML holds a sequenza group, and the code only loads
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for FuelParaList_05.xaml
    /// </summary>
    public partial class FuelParaList_05 : ViewBase
    {
        public FuelParaList_05()
        {
            InitializeComponent();
        }
    }
}
