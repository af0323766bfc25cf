/*
 * Empty group panel: one MainBorder border without content, created by InitializeComponent, with
 * no overrides of gcBase.
 */
using Seltefen;
using Seltefen.PPC.Log;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderBandGroupView.xaml
    /// </summary>
    public partial class BorderBandGroupView : gcBase
    {

        public BorderBandGroupView()
        {
            InitializeComponent();            
        }

    }
}
