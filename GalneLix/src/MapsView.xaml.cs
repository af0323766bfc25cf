/*
 * A map of the unit shown as a grid (grid1): the map named MapName (as the view model's
 * GetMapsDataByName takes it), its first column the row axis and its column headers the other axis. The cells the
 * user selects are kept in cellIndexes for the editors' +/- buttons, which mark them at once
 * (GraphicIncrease/GraphicDecrease) before the map data changes. ColorGrid colours every cell by
 * its value, ShowError by the map's per-cell check; curValBox frames the cell of the engine's
 * operating point, following it live.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Seltefen;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class MapsView : UserControl, IRefresh
    {
        private static readonly Brush IncreasedBrush = Brushes.Tomato;
        private static readonly Brush DecreasedBrush = Brushes.DeepSkyBlue;

        /// <summary>Parameters of the operating point: X on the column axis, Y on the row axis.</summary>
        private Parametro curX, curY;

        /// <summary>The map shown.</summary>
        private Map shown;

        public MapsView()
        {
            InitializeComponent();
        }

        private string mapName;

        /// <summary>
        /// The map shown, as GetMapsDataByName takes it; when the markup sets none, the map of the
        /// editor on screen (ApplicationStatus.CurrentMapType, NA being the fuel map).
        /// </summary>
        public string MapName
        {
            get
            {
                EnumMapType t = Dispaccio.Instance.ViewModelOneInstance?.ApplicationStatus.CurrentMapType ?? EnumMapType.NA;
                return mapName ?? (t == EnumMapType.NA ? nameof(ViewModelOne.Carburation) : t.ToString());
            }
            set { mapName = value; }
        }

        /// <summary>The selected cells as (row, column) of the map's data table; column 0, the row axis, is never among them.</summary>
        public List<(int Row, int Column)> cellIndexes { get; set; } = new List<(int Row, int Column)>();

        /// <summary>Shows the map named MapName again, coloured, with the operating point.</summary>
        public void Refresh()
        {
            Map map = Dispaccio.Instance.ViewModelOneInstance?.GetMapsDataByName(MapName)?.Map;
            shown = map;
            grid1.ItemsSource = map?.dataToUse?.DefaultView;

            if (curX != null)
                curX.PropertyChanged -= CurrentValue_PropertyChanged;
            if (curY != null)
                curY.PropertyChanged -= CurrentValue_PropertyChanged;
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            curX = map == null ? null : vm.GetParametroByName(map.ParaNameCurrValueX);
            curY = map == null ? null : vm.GetParametroByName(map.ParaNameCurrValueY);
            if (curX != null)
                curX.PropertyChanged += CurrentValue_PropertyChanged;
            if (curY != null)
                curY.PropertyChanged += CurrentValue_PropertyChanged;

            // The point means something only with the key on.
            curValBox.Visibility = vm.VK_MASK.ValueBool ? Visibility.Visible : Visibility.Hidden;
            // The cells exist once the grid has laid out the new rows.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ColorGrid(grid1);
                PlaceCurValBox();
            }), DispatcherPriority.Loaded);
        }

        public void GraphicIncrease()
        {
            foreach (DataGridCell cell in SelectedDataCells())
                cell.Background = IncreasedBrush;
        }

        public void GraphicDecrease()
        {
            foreach (DataGridCell cell in SelectedDataCells())
                cell.Background = DecreasedBrush;
        }

        /// <summary>Each data cell in a colour from green (lowest value of the map) through yellow to red (highest).</summary>
        public void ColorGrid(DataGrid grid)
        {
            if (!(grid.ItemsSource is DataView view))
                return;
            DataTable t = view.Table;
            List<double> values = DataCells(t).Select(rc => SELTEFENConvert.ToDouble(t.Rows[rc.Row][rc.Column])).ToList();
            if (values.Count == 0)
                return;
            double min = values.Min(), range = values.Max() - min;
            foreach ((int Row, int Column) rc in DataCells(t))
            {
                DataGridCell cell = Cell(grid, rc.Row, rc.Column);
                if (cell != null)
                    cell.Background = new SolidColorBrush(Heat(range == 0 ? 0 : (SELTEFENConvert.ToDouble(t.Rows[rc.Row][rc.Column]) - min) / range));
            }
        }

        /// <summary>Each data cell green when the map's check passed it, red when not (cells: the check, shaped as the map).</summary>
        public void ShowError(DataGrid grid, DataTable cells)
        {
            if (!(grid.ItemsSource is DataView view))
                return;
            foreach ((int Row, int Column) rc in DataCells(view.Table))
            {
                DataGridCell cell = Cell(grid, rc.Row, rc.Column);
                if (cell != null)
                    cell.Background = SELTEFENConvert.ToBoolean(cells.Rows[rc.Row][rc.Column]) ? Brushes.LightGreen : Brushes.Red;
            }
        }

        private static IEnumerable<(int Row, int Column)> DataCells(DataTable t)
        {
            for (int r = 0; r < t.Rows.Count; r++)
                for (int c = 1; c < t.Columns.Count; c++)
                    yield return (r, c);
        }

        private static DataGridCell Cell(DataGrid grid, int row, int column)
        {
            DataGridRow dr = grid.ItemContainerGenerator.ContainerFromIndex(row) as DataGridRow;
            return dr == null || column >= grid.Columns.Count ? null : grid.Columns[column].GetCellContent(dr)?.Parent as DataGridCell;
        }

        private IEnumerable<DataGridCell> SelectedDataCells()
        {
            return cellIndexes.Select(rc => Cell(grid1, rc.Row, rc.Column)).Where(c => c != null).ToList();
        }

        private static Color Heat(double f)
        {
            return f < 0.5 ? Blend(Colors.LightGreen, Colors.Yellow, f * 2) : Blend(Colors.Yellow, Colors.Tomato, (f - 0.5) * 2);
        }

        private static Color Blend(Color a, Color b, double f)
        {
            return Color.FromRgb((byte)(a.R + (b.R - a.R) * f), (byte)(a.G + (b.G - a.G) * f), (byte)(a.B + (b.B - a.B) * f));
        }

        /// <summary>Frames the cell whose axis values are nearest the operating point.</summary>
        private void PlaceCurValBox()
        {
            if (shown == null || curX == null || curY == null)
                return;
            int column = 1 + shown.AxisIndexOf(true, curX.ValueDouble);
            int row = shown.AxisIndexOf(false, curY.ValueDouble);
            DataGridCell cell = row < 0 ? null : Cell(grid1, row, column);
            if (cell == null)
                return;
            Point p = cell.TranslatePoint(new Point(0, 0), this);
            curValBox.Margin = new Thickness(p.X, p.Y, 0, 0);
            curValBox.Width = cell.ActualWidth;
            curValBox.Height = cell.ActualHeight;
        }

        private void CurrentValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Parametro.Value))
                Dispatcher.BeginInvoke(new Action(PlaceCurValBox));
        }

        private void grid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            cellIndexes = grid1.SelectedCells
                .Where(c => c.Column.DisplayIndex > 0)
                .Select(c => (grid1.Items.IndexOf(c.Item), c.Column.DisplayIndex))
                .ToList();
        }

        /// <summary>A column is headed by its point of the axis (the caption of the map's column).</summary>
        private void grid1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (grid1.ItemsSource is DataView view)
                e.Column.Header = view.Table.Columns[e.PropertyName].Caption;
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && !DesignerProperties.GetIsInDesignMode(this))
                Refresh();
        }
    }
}
