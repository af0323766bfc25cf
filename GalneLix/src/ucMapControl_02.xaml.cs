/*
 * Event handlers for a map-editing control. Each edit changes the grid view mapGrid and also the
 * map data found by mapGrid.MapName. Increase and decrease are ignored while a GeneralOperation is
 * queued in the communication engine, but undo always runs. Holding the error button paints cell
 * errors, and releasing it restores the normal colouring. Becoming visible resets the map state,
 * and every change of visibility refreshes barraSotto.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Seltefen;
using Seltefen.Priv;
using System.ComponentModel;



namespace GalneLix
{
    /// <summary>
    /// ucMapControl_02.xaml 的交互逻辑
    /// </summary>
    public partial class ucMapControl_02 : UserControl
    {
        public ucMapControl_02()
        {
            this.InitializeComponent();
        }

        private void btn_piu_Click(object sender, EventArgs e)
        {
            // While a GeneralOperation waits in the queue the click changes neither the screen nor
            // the data.
            if (!Dispaccio.Instance.MotoreComunicazione.IsQueued(null, Operation.OpTypeEnum.GeneralOperation))
            {
                // The grid is changed first, then the data, both for the same cellIndexes
                // selection.
                this.mapGrid.GraphicIncrease();
                Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).IncreaseValue(this.mapGrid.cellIndexes);
            }
        }



        private void btn_meno_Click(object sender, EventArgs e)
        {
            if (!Dispaccio.Instance.MotoreComunicazione.IsQueued(null, Operation.OpTypeEnum.GeneralOperation))
            {
                this.mapGrid.GraphicDecrease();
                Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).DecreaseValue(this.mapGrid.cellIndexes);
            }
        }

        private void btn_undo_Click(object sender, EventArgs e)
        {
            // Undo is not gated by queued operations and acts only on the map data here, leaving
            // the grid to the data side.
            Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).Undo();
        }

        private void btnErr_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            // The current-value box is hidden for as long as the button is held down.
            this.mapGrid.curValBox.Visibility = System.Windows.Visibility.Hidden;

            this.mapGrid.ShowError(this.mapGrid.grid1, Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).dtCellsOKorNot);
        }

        private void btnErr_OnBtnPreviewMouseUp(object sender, EventArgs e)
        {
            // The value box hidden on press comes back only when VK_MASK is set; otherwise it
            // stays hidden after release.
            if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool)
            {
                 this.mapGrid.curValBox.Visibility = System.Windows.Visibility.Visible;
            }
            // Recolouring always runs on release, replacing the error display painted on press.
            this.mapGrid.ColorGrid(this.mapGrid.grid1);
           
        }

        private void ViewBase_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Skips the view-model calls when the control is shown in the designer.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // NewValue is true only when the control becomes visible, so the map reset below runs
            // on show and not on hide.
            if ((bool)e.NewValue)
            {
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType = EnumMapType.NA;
                Dispaccio.Instance.ViewModelOneInstance.WARNING_ADATENABLED_EX.ForceUPropertyChangedEvent();
                Dispaccio.Instance.ViewModelOneInstance.Carburation.UpdateMapsToUseAndShow(false);
            }

            // Runs on every visibility change, both show and hide.
            this.barraSotto.Refresh();
        }

    }
}
