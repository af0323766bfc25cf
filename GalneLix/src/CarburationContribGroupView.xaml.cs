/*
 * Group panel with one checkbox that switches the cells of every map named Carburation between the
 * contribution style and the normal style. Each handler searches the main window for controls
 * named mapGrid. It keeps the ones whose MapName matches exactly, sets grid1's cell style from the
 * application resources and then refreshes that map.
 */
using Seltefen;
using System;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per CarburationContribGroupView.xaml
    /// </summary>
    public partial class CarburationContribGroupView : gcBase
    {

        public CarburationContribGroupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refreshes the checkbox before running the shared gcBase refresh.
        /// </summary>
        public override void Refresh()
        {
            showcontrib.Refresh();
            base.Refresh();
        }

        private void SHOW_CONTRIB_OnChecked(object sender, EventArgs e)
        {
            ChildControls child = new ChildControls();
            // The cast assumes every control named mapGrid is a MapsView; the null check only
            // skips null entries.
            child.GetChildControlsByName(StaticInfo.MainWin, "mapGrid").ForEach(x =>
            {
                MapsView map = (MapsView)x;
                if (map != null)
                {
                    // The match is exact and case-sensitive, so a map named LineMapCarburation is
                    // left alone here.
                    if (map.MapName == "Carburation")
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
                    if (map.MapName == "Carburation")
                    {
                        map.grid1.CellStyle = (Style)Application.Current.Resources["Stilecelle"];
                        map.Refresh();
                    }
                }
            });
        }
    }
}
