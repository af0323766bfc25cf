/*
 * Edits a line map through mapGrid. The plus and minus buttons change the selected cells both on
 * screen and in the maps data found by mapGrid.MapName, but only while no WRITE operation is
 * queued. Undo reverts the data. Holding the error button shows invalid cells, and releasing it
 * restores the normal colours. Showing the control switches the current map type to LINE_2 and
 * updates the maps to show.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix;

/// <summary>
/// Logica di interazione per LineMapControl.xaml
/// </summary>
public partial class LineMapControl : UserControl
{
	public LineMapControl()
	{
		InitializeComponent();
	}

	private void btn_piu_Click(object sender, System.EventArgs e)
	{
		// If any queued operation is a WRITE the click does nothing; otherwise the grid and the
		// data are both changed using the same mapGrid.cellIndexes.
		if (!Dispaccio.Instance.MotoreComunicazione.IsQueued(null, Operation.OpTypeEnum.WRITE))
		{
			mapGrid.GraphicIncrease();
			Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(mapGrid.MapName).IncreaseValue(mapGrid.cellIndexes);
		}
	}

	private void btn_meno_Click(object sender, System.EventArgs e)
	{
		if (!Dispaccio.Instance.MotoreComunicazione.IsQueued(null, Operation.OpTypeEnum.WRITE))
		{
			mapGrid.GraphicDecrease();
			Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(mapGrid.MapName).DecreaseValue(mapGrid.cellIndexes);
		}
	}

	/// <summary>
	/// Unlike increase and decrease, undo runs even while a WRITE is queued.
	/// </summary>
	private void btn_undo_Click(object sender, System.EventArgs e)
	{
		Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(mapGrid.MapName).Undo();
	}

	private void btnErr_OnBtnPreviewMouseDown(object sender, System.EventArgs e)
	{
		// Press and release work as a pair: pressing hides curValBox and colours grid1 from
		// dtCellsOKorNot, and releasing shows curValBox again and recolours the grid.
		mapGrid.curValBox.Visibility = Visibility.Hidden;
		mapGrid.ShowError(mapGrid.grid1, Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByName(mapGrid.MapName).dtCellsOKorNot);
	}

	private void btnErr_OnBtnPreviewMouseUp(object sender, System.EventArgs e)
	{
		mapGrid.curValBox.Visibility = Visibility.Visible;
		mapGrid.ColorGrid(mapGrid.grid1);
	}

	private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		// Nothing runs in the designer, so Dispaccio is never reached there.
		if (!DesignerProperties.GetIsInDesignMode(this))
		{
			if ((bool)e.NewValue)
			{
				// Only on becoming visible, the map type is set to LINE_2 before the maps are
				// updated with updateSideMap false.
				Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType = EnumMapType.LINE_2;
				Dispaccio.Instance.ViewModelOneInstance.LineMapCarburation.UpdateMapsToUseAndShow(updateSideMap: false);
			}
			// RefreshPanel is refreshed on both show and hide.
			RefreshPanel.Refresh();
		}
	}
}
