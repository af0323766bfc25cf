/*
 * Group panel with no parameter controls: its markup is a childless MainBorder border, and the
 * code only calls InitializeComponent.
 */
using Seltefen;
using Seltefen.Priv;
using Seltefen.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderRegionGroupView.xaml
    /// </summary>
    public partial class BorderRegionGroupView : gcBase
    {

        public BorderRegionGroupView()
        {
            InitializeComponent();            
        }

    }
}
