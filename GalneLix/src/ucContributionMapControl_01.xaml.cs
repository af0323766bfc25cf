/*
 * Edit controls for a fuel contribution map. Plus and minus change the selected cells both in the
 * mapGrid display and in the map data looked up by mapGrid.MapName. Undo reverts the data, and
 * holding the error button highlights flagged cells. Becoming visible sets the current map type to
 * fuelsContribution and refreshes the contribution maps.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ucContributionMapControl_01.xaml
    /// </summary>
    public partial class ucContributionMapControl_01 : UserControl
    {
        public ucContributionMapControl_01()
        {
            InitializeComponent();
        }

        void btn_piu_Click(object sender, EventArgs e)
        {
            // A click is ignored while any MAP_BYTE_WRITE operation is still queued in
            // OperationsToDo, so no edit is applied while a map write is pending.
            if (!Seltefen.Priv.Dispaccio.Instance.MotoreComunicazione.IsQueued(null, Seltefen.Priv.Operation.OpTypeEnum.MAP_BYTE_WRITE))
            {
                // The display changes first, then the same cellIndexes go to the map data, so both
                // use one selection.
                this.mapGrid.GraphicIncrease();
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).IncreaseValue(this.mapGrid.cellIndexes);
            }
        }

        void btn_meno_Click(object sender, EventArgs e)
        {
            if (!Seltefen.Priv.Dispaccio.Instance.MotoreComunicazione.IsQueued(null, Seltefen.Priv.Operation.OpTypeEnum.MAP_BYTE_WRITE))
            {
                this.mapGrid.GraphicDecrease();
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).DecreaseValue(this.mapGrid.cellIndexes);
            }
        }

        /// <summary>
        /// Undo is not held back by pending writes and only touches the map data.
        /// </summary>
        void btn_undo_Click(object sender, EventArgs e)
        {
            Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).Undo();
        }

        /// <summary>
        /// While the button is held, the value box is hidden and the grid is coloured from
        /// dtCellsOKorNot.
        /// </summary>
        private void btnErr_OnBtnPreviewMouseDown(object sender, System.EventArgs e)
        {
            this.mapGrid.curValBox.Visibility = System.Windows.Visibility.Hidden;
            this.mapGrid.ShowError(this.mapGrid.grid1, Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(this.mapGrid.MapName).dtCellsOKorNot);
        }

        /// <summary>
        /// On release, normal colouring returns; the value box reappears only when VK_MASK is true.
        /// </summary>
        private void btnErr_OnBtnPreviewMouseUp(object sender, System.EventArgs e)
        {
            if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool) this.mapGrid.curValBox.Visibility = System.Windows.Visibility.Visible;
            this.mapGrid.ColorGrid(this.mapGrid.grid1);
        }

        private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            if ((bool)e.NewValue)
            {
                // The map type is set before UpdateMapsToUseAndShow(false) runs; hiding the
                // control changes nothing.
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType = Seltefen.EnumMapType.fuelsContribution;
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.Contribution.UpdateMapsToUseAndShow(false);
            }
        }
    }
}
