/*
 * Lays out the strip of settings above the fuel map and switches the contribution colouring of
 * that map. The constructor hides the alignment-line label and its border unless NUM_ALIGN_LINE
 * exists and MAT_RETTA_MASK is true. Checking or unchecking showcontrib changes the cell style of
 * the Carburation map grids. Each time the panel is shown or hidden, checkColumnSize sets the four
 * column widths from controller conditions, so a column whose feature is absent takes no space.
 */
using Seltefen;
using Seltefen.Priv;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class MultiplierControl : gcBase
    {
        public MultiplierControl()
        {
            InitializeComponent();
            if (!Dispaccio.Instance.ViewModelOneInstance.NUM_ALIGN_LINE.Exist || !Dispaccio.Instance.ViewModelOneInstance.MAT_RETTA_MASK.ValueBool)
            {
                lblLineDesc.Visibility = Visibility.Collapsed;
                test.Visibility = Visibility.Collapsed;
            }
            // The translated text is set whether or not the label was just collapsed.
            lblLineDesc.Text = Dispaccio.Instance.GetTranslation(Dispaccio.Instance.ViewModelOneInstance.NUM_ALIGN_LINE.CodTranslation);
        }

        public override void Refresh()
        {
            // The checkbox is refreshed before the base refresh runs.
            showcontrib.Refresh();
            base.Refresh();
        }

        private void SHOW_CONTRIB_OnChecked(object sender, EventArgs e)
        {
            // Walks the main window for elements named mapGrid and restyles only the maps whose
            // MapName is Carburation.
            new ChildControls().GetChildControlsByName(StaticInfo.MainWin, "mapGrid").ForEach(delegate (object x)
            {
                MapsView mapsView = (MapsView)x;
                if (mapsView != null && mapsView.MapName == "Carburation")
                {
                    // The StilecelleContr style is read from application resources, and Refresh
                    // redraws the grid with it.
                    mapsView.grid1.CellStyle = (Style)Application.Current.Resources["StilecelleContr"];
                    mapsView.Refresh();
                }
            });
        }

        private void SHOW_CONTRIB_OnUnChecked(object sender, EventArgs e)
        {
            new ChildControls().GetChildControlsByName(StaticInfo.MainWin, "mapGrid").ForEach(delegate (object x)
            {
                MapsView mapsView = (MapsView)x;
                if (mapsView != null && mapsView.MapName == "Carburation")
                {
                    // Unchecking puts back the Stilecelle style on the same Carburation grids.
                    mapsView.grid1.CellStyle = (Style)Application.Current.Resources["Stilecelle"];
                    mapsView.Refresh();
                }
            });
        }

        private void gcBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on both show and hide, so widths follow the controller state at that moment.
            checkColumnSize();
        }

        private void checkColumnSize()
        {
            // Each column gets its Tag as a star weight, or 0 when its condition fails. With every
            // Tag at 1, OBD true, MAT_RETTA_MASK false, SHOW_CONTRIB visible and DIVMAPPAPRINC
            // present, the weights are 1, 0, 1, 1: three columns each take a third of the width.
            OBDCORTARGET_EX.Width = new GridLength(Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware.OBD ? Convert.ToDouble(OBDCORTARGET_EX.Tag) : 0.0, GridUnitType.Star);
            NUM_ALIGN_LINE.Width = new GridLength(Dispaccio.Instance.ViewModelOneInstance.MAT_RETTA_MASK.ValueBool ? Convert.ToDouble(NUM_ALIGN_LINE.Tag) : 0.0, GridUnitType.Star);
            SHOW_CONTRIB.Width = new GridLength(Dispaccio.Instance.ViewModelOneInstance.SHOW_CONTRIB.Visible ? Convert.ToDouble(SHOW_CONTRIB.Tag) : 0.0, GridUnitType.Star);
            DIVMAPPAPRINC.Width = new GridLength(Dispaccio.Instance.ViewModelOneInstance.DIVMAPPAPRINC.Exist ? Convert.ToDouble(DIVMAPPAPRINC.Tag) : 0.0, GridUnitType.Star);
        }
    }
}
