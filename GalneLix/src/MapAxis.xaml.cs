/*
 * The axes of the map in use (the map of ApplicationStatus.CurrentMapType, FUNC=#=MapModifyAxis):
 * one row for the column axis (X) and one for the row axis (Y), a cell for each point. Writing puts
 * the values in the map and has FUNC=#=MapsWriteAxis close the window and send them to the unit;
 * FUNC=#=MapsResetAxis puts back and writes the kit's axes, which the window then shows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class MapAxis : Window
    {
        private readonly Map map;
        private readonly DataTable axes = new DataTable();

        public MapAxis()
        {
            InitializeComponent();
            map = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType);
            axes.Columns.Add("Asse", typeof(string)).ReadOnly = true;
            for (int i = 1; i <= Math.Max(map.xAxisLength, map.yAxisLength); i++)
                axes.Columns.Add(i.ToString(), typeof(int));
            ShowAxes();
            grid1.ItemsSource = axes.DefaultView;
        }

        private void ShowAxes()
        {
            axes.Rows.Clear();
            foreach (bool x in new[] { true, false })
            {
                int[] axis = map.GetAxis(x);
                DataRow r = axes.Rows.Add(x ? "X" : "Y");
                for (int i = 0; i < axis.Length; i++)
                    r[i + 1] = axis[i];
            }
        }

        private void btnWrite_Click(object sender, RoutedEventArgs e)
        {
            grid1.CommitEdit(DataGridEditingUnit.Row, true);
            map.SetAxis(true, Enumerable.Range(1, map.xAxisLength).Select(c => SELTEFENConvert.ToInt32(axes.Rows[0][c])).ToArray());
            map.SetAxis(false, Enumerable.Range(1, map.yAxisLength).Select(c => SELTEFENConvert.ToInt32(axes.Rows[1][c])).ToArray());
            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=MapsWriteAxis");
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=MapsResetAxis");
            ShowAxes();
        }
    }
}
