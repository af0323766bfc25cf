/*
 * Event handlers for a map-editing control. Each edit changes the grid mapGrid and also the map
 * data looked up by mapGrid.MapName. Increase and decrease are ignored whenever a GeneralOperation
 * is queued in the communication engine, while undo is never blocked. Pressing the error button
 * shows cell errors, and releasing it returns to normal colouring. On becoming visible the current
 * map type is reset and the maps to show are updated.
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
    /// ucMapControl.xaml 的交互逻辑
    /// </summary>
    public partial class ucMapControl : UserControl
    {
        public ucMapControl()
        {
            this.InitializeComponent();
        }

        private void btn_piu_Click(object sender, EventArgs e)
        {
            // While a GeneralOperation waits in the queue the click is silently dropped.
            if (!Dispaccio.Instance.MotoreComunicazione.IsQueued(null, Operation.OpTypeEnum.GeneralOperation))
            {
                // The grid change comes before the data change, and both use the same cellIndexes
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
            // Undo has no queue check and acts only on the map data.
            Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).Undo();
        }

        private void btnErr_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            // The current-value box stays hidden while the error display is up.
            this.mapGrid.curValBox.Visibility = System.Windows.Visibility.Hidden;

            this.mapGrid.ShowError(this.mapGrid.grid1, Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).dtCellsOKorNot);
        }

        private void btnErr_OnBtnPreviewMouseUp(object sender, EventArgs e)
        {
            // The value box returns on release only when VK_MASK is set.
            if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool)
            {
                 this.mapGrid.curValBox.Visibility = System.Windows.Visibility.Visible;
            }
            // Recolouring runs on every release and replaces the error colours.
            this.mapGrid.ColorGrid(this.mapGrid.grid1);
           
        }

        private void ViewBase_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Skips the view-model calls in the designer.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // The state below is reset only when the control becomes visible; hiding it does
            // nothing.
            if ((bool)e.NewValue)
            {
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType = EnumMapType.NA;
                Dispaccio.Instance.ViewModelOneInstance.WARNING_ADATENABLED_EX.ForceUPropertyChangedEvent();
                Dispaccio.Instance.ViewModelOneInstance.Carburation.UpdateMapsToUseAndShow(false);
            }

        }

    }
}
