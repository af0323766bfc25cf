/*
 * When the window loads, builds a 57-row table of compensation values read from the view model's
 * parameters and binds it to grid1; for user levels other than IMPOSTATORE, Close is requested
 * first.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Seltefen;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for CompAll.xaml
    /// </summary>
    public partial class CompAll : Window
    {
        public CompAll()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Close does not end the method, so the table below is still built after Close is
            // requested.
            if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel != EnumUserLevel.IMPOSTATORE)
                Close();

            DataTable tableToshow = new DataTable();
            tableToshow.Columns.Add("NRiga");
            tableToshow.Columns.Add("x");
            tableToshow.Columns.Add("T_Rid_°C");
            tableToshow.Columns.Add("T_Rid_%");
            tableToshow.Columns.Add("xx");
            tableToshow.Columns.Add("T_GAS_C");
            tableToshow.Columns.Add("T_GAS_%");
            tableToshow.Columns.Add("xxx");
            tableToshow.Columns.Add("P_GAS_mBar");
            tableToshow.Columns.Add("P_GAS_%");
            tableToshow.Columns.Add("xxxx");
            tableToshow.Columns.Add("P_Multi_mBar");
            tableToshow.Columns.Add("P_Multi_%");
            // Rows 0 to 56 each read eight parameters named by prefix plus row index, so row 3
            // reads COMP_TEMP_ACQUA_VAL_3, COMP_TEMP_ACQUA_PERC_3 and so on; the single-space
            // cells fill the x to xxxx columns between the four value and percent pairs.
            for (int i = 0; i < 57; i++)
            {
                tableToshow.Rows.Add(i.ToString()
                                        , " "
                                        , Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("COMP_TEMP_ACQUA_VAL_" + i.ToString()).Value.ToString()
                                        , Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("COMP_TEMP_ACQUA_PERC_" + i.ToString()).Value.ToString()
                                        , " "
                                        , Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("COMP_TEMP_GAS_VAL_" + i.ToString()).Value.ToString()
                                        , Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("COMP_TEMP_GAS_PERC_" + i.ToString()).Value.ToString()
                                        , " "
                                        , Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("COMP_PRESS_GAS_VAL_" + i.ToString()).Value.ToString()
                                        , Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("COMP_PRESS_GAS_PERC_" + i.ToString()).Value.ToString()
                                        , " "
                                        , Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("COMP_MULTIAIR_VAL_" + i.ToString()).Value.ToString()
                                        , Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("COMP_MULTIAIR_PERC_" + i.ToString()).Value.ToString()
                                        );
            }
            // The grid generates its columns from the DataTable's column names, and SizeToContent
            // is set afterwards so the width fits all thirteen columns.
            grid1.ItemsSource = tableToshow.DefaultView;

            SizeToContent = SizeToContent.Width;
        }
    }
}
