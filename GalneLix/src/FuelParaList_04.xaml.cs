/*
 * ViewBase view whose code-behind only runs InitializeComponent to load its XAML layout, adding no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for FuelParaList_04.xaml
    /// </summary>
    public partial class FuelParaList_04 : ViewBase
    {
        public FuelParaList_04()
        {
            InitializeComponent();
        }
    }
}
