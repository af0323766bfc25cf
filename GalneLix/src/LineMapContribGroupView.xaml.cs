/*
 * Group panel with one checkbox that puts maps named LineMapCarburation into the contribution cell
 * style when checked and back into the normal style when unchecked. The two handlers differ only
 * in the resource key. Each walks the controls named mapGrid under the main window, picks the maps
 * with this exact name, sets grid1's cell style and refreshes that map.
 */
using Seltefen;
using System;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per LineMapContribGroupView.xaml
    /// </summary>
    public partial class LineMapContribGroupView : gcBase
    {

        public LineMapContribGroupView()
        {
            InitializeComponent();            
        }

        public override void Refresh()
        {
            showcontrib.Refresh();
            base.Refresh();
        }

        private void SHOW_CONTRIB_OnChecked(object sender, EventArgs e)
        {
            ChildControls child = new ChildControls();
            child.GetChildControlsByName(StaticInfo.MainWin, "mapGrid").ForEach(x =>
            {
                MapsView map = (MapsView)x;
                if (map != null)
                {
                    // The match is exact, so a map named Carburation is untouched; that map is
                    // switched by the carburation panel instead.
                    if (map.MapName == "LineMapCarburation")
                    {                        
                        map.grid1.CellStyle = (Style)Application.Current.Resources["StilecelleContr"];
                        map.Refresh();
                    }
                }
            });
        }

        private void SHOW_CONTRIB_OnUnChecked(object sender, EventArgs e)
        {
            ChildControls child = new ChildControls();
            child.GetChildControlsByName(StaticInfo.MainWin, "mapGrid").ForEach(x =>
            {
                MapsView map = (MapsView)x;
                if (map != null)
                {
                    if (map.MapName == "LineMapCarburation")
                    {                        
                        // Restores the normal cell style on every matching map, not only on maps
                        // that this panel changed.
                        map.grid1.CellStyle = (Style)Application.Current.Resources["Stilecelle"];
                        map.Refresh();
                    }
                }
            });
        }
    }
}
