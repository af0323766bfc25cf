/*
 * Panel showing one empty border named MainBorder; InitializeComponent builds it, and nothing else
 * runs here.
 */
using Seltefen;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderCellGroupView.xaml
    /// </summary>
    public partial class BorderCellGroupView : gcBase
    {

        public BorderCellGroupView()
        {
            InitializeComponent();            
        }

    }
}
