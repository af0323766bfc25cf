/*
 * Empty group panel built from one MainBorder border with no children; gcBase supplies any
 * behaviour it has.
 */
using Seltefen;
using Seltefen.Priv;
using Seltefen.ViewModels;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderSlotGroupView.xaml
    /// </summary>
    public partial class BorderSlotGroupView : gcBase
    {

        public BorderSlotGroupView()
        {
            InitializeComponent();            
        }

    }
}
