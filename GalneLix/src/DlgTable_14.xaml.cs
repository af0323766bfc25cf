/*
 * Shows a translated message above a grid bound to a DataTable the caller supplies, lets the user
 * confirm or reject with buttons or keys, and prints the table. The caller sets TxTitle,
 * TableValues and optionally ButtonsType before showing the window. The visibility handler then
 * binds the grid and widens its first column. The print handler reads the same TableValues and
 * builds a FlowDocument with a name-and-date line, a header row of column names and one row per
 * data row, sized to the printer's printable area.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Drawing;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for RequestToUserTable.xaml
    /// </summary>
    public partial class RequestToUserTable : Window
    {
        public RequestToUserTable()
        {
            InitializeComponent();
            // Text colour comes from StaticInfo.DefaultTextColor, the same source the other
            // confirmation dialogs use.
            txMessage.Foreground = StaticInfo.DefaultTextColor;
        }

        /// <summary>
        /// This is a translation key, not the shown text: it goes through
        /// Dispaccio.Instance.GetTranslation when the window becomes visible.
        /// </summary>
        public string TxTitle { get; set; }
        /// <summary>
        /// Must be assigned before the window becomes visible, since both the grid binding and
        /// printing read it.
        /// </summary>
        public DataTable TableValues { get; set; }

        /// <summary>
        /// The getter always returns 0, whatever was set. 1 gives Yes/No captions, 2 gives a single
        /// OK button with No collapsed, and 0 or any other value gives OK/Cancel. Only case 2
        /// touches Visibility, so a later set never shows a collapsed No button again.
        /// </summary>
        public int ButtonsType
        {
            get
            {
                return 0;
            }
            set
            {
                switch (value)
                {
                    case 0:
                        // Vedi sotto
                        break;
                    case 1:
                        btnYES.TradCode = DefLanguage.YES;
                        btnNO.TradCode = DefLanguage.NO;
                        return;
                    case 2:
                        btnYES.TradCode = "btn_ok";
                        btnNO.Visibility = Visibility.Collapsed;
                        return;
                    default:
                        break;
                }
                btnYES.TradCode = "btn_ok";
                btnNO.TradCode = "btn_cancel";
            }
        }
        private void OnBtnClick_YES(object sender, EventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and becomes ShowDialog's
            // return value.
            DialogResult = true;
        }

        private void OnBtnClick_NO(object sender, EventArgs e)
        {
            DialogResult = false;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Every key is marked handled, so no control inside the window receives keyboard
            // input.
            e.Handled = true;
            // Hotkeys are the upper-cased first letter of each button caption, compared with
            // Key.ToString(); for example the caption "Yes" gives "Y", which matches Key.Y.
            string keyYes = (btnYES.Tx.lblTitle.Text.Substring(0, 1)).ToUpper();
            string keyNo = (btnNO.Tx.lblTitle.Text.Substring(0, 1)).ToUpper();
            if (e.Key.ToString() == keyYes || e.Key == System.Windows.Input.Key.Return)
            {
                OnBtnClick_YES(null, null);
            }
            // This is checked separately from the Yes branch, so if both captions start with the
            // same letter both handlers run in turn.
            if (e.Key.ToString() == keyNo || e.Key == System.Windows.Input.Key.Escape)
            {
                OnBtnClick_NO(null, null);
            }
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the window becomes visible; hiding it leaves the grid as it is.
            if ((bool)e.NewValue)
            {
                // Il testo sulla form viene passato dall'esterno
                txMessage.Text = Dispaccio.Instance.GetTranslation(TxTitle);
                Lista.ItemsSource = TableValues.AsDataView();
                // Resizing is queued on the dispatcher so it runs after the current work, once the
                // grid has columns and an ActualWidth. The first column gets at least 60% of the
                // grid: 800 wide gives 800 / 10 * 6 = 480.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    System.Threading.Thread.Sleep(500);
                    if (Lista.Columns.Count > 0)
                    {
                        Lista.Columns[0].MinWidth = Lista.ActualWidth / 10 * 6;
                    }
                }));

            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing reads TableValues directly rather than the grid, so column order and
            // contents follow the DataTable.
            DataView view = TableValues.AsDataView();
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                // Initialize a FlowDocument & a Paragraph
                System.Windows.Documents.FlowDocument doc = new System.Windows.Documents.FlowDocument();

                // The first printed line is the name of the distribution in use, a tab, then
                // today's date in short format.
                System.Windows.Documents.Paragraph titlePara = new System.Windows.Documents.Paragraph(
                    new System.Windows.Documents.Run(Dispaccio.Instance.DistributionInUse.Name + "\t" + DateTime.Now.ToShortDateString()));
                titlePara.FontSize = 13;
                titlePara.TextAlignment = System.Windows.TextAlignment.Left;
                doc.Blocks.Add(titlePara);


                // Create a new Table
                Table table = new Table();
                TableRowGroup rowHeader = new TableRowGroup();
                TableRow rowDescription = new TableRow();

                // Page size matches the printable area of the chosen printer, so pagination
                // follows that printer.
                doc.PageWidth = printDialog.PrintableAreaWidth;
                doc.PageHeight = printDialog.PrintableAreaHeight;
                doc.BringIntoView();
                doc.TextAlignment = System.Windows.TextAlignment.Center;
                doc.ColumnWidth = 500;
                table.CellSpacing = 0;


                System.Collections.Generic.List<string> intestazioni = new System.Collections.Generic.List<string>();
                bool todo = Dispaccio.Instance.ViewModelOneInstance.PidParameterData.ShowOnlyValues;

                // Header captions are the DataTable column names, in table order.
                foreach (DataColumn dtCol in view.Table.Columns)
                {
                    intestazioni.Add(dtCol.ColumnName);
                }

                for (int i = 0; i < intestazioni.Count; i++)
                {
                    rowDescription.Cells.Add(new TableCell(new Paragraph(new Run(intestazioni[i]))));
                    // Every header and data cell spans 4 columns, so header cells stay aligned
                    // with the data cells below them.
                    rowDescription.Cells[i].ColumnSpan = 4;
                    rowDescription.Cells[i].Padding = new Thickness(4);
                    rowDescription.Cells[i].BorderBrush = System.Windows.Media.Brushes.Black;
                    rowDescription.Cells[i].FontWeight = FontWeights.Bold;
                    rowDescription.Cells[i].Background = System.Windows.Media.Brushes.DarkGray;
                    rowDescription.Cells[i].Foreground = System.Windows.Media.Brushes.White;
                    rowDescription.Cells[i].BorderThickness = new Thickness(1, 1, 1, 1);
                }
                rowHeader.Rows.Add(rowDescription);
                table.RowGroups.Add(rowHeader);


                // One TableRowGroup is added per data row, in DataTable order. Cell index i
                // matches ItemArray index i because both come from the same Columns collection.
                for (int j = 0; j < view.Table.Rows.Count; j++)
                {
                    List<DataRow> dataList = (view.Table.Rows).OfType<DataRow>().ToList();
                    DataRow dataRow = dataList.ElementAt(j);

                    // Create a new record (Table row)
                    table.BorderBrush = System.Windows.Media.Brushes.Gray;
                    // optional: set the Border Thickness of the table to 1
                    table.BorderThickness = new Thickness(1, 1, 0, 0);
                    table.FontStyle = Lista.FontStyle;
                    table.FontFamily = Lista.FontFamily;
                    table.FontSize = 13;

                    rowHeader = new TableRowGroup();
                    rowDescription = new TableRow();
                    for (int i = 0; i < intestazioni.Count; i++)
                    {
                        // ItemsSource.ToString() yields the type name of the bound view. Cells are
                        // filled only when that is a LinqDataView, which AsDataView returns, or a
                        // BindingListCollectionView.
                        if (Lista.ItemsSource.ToString().ToLower() == "system.data.linqdataview" || Lista.ItemsSource.ToString().ToLower() == "system.windows.data.bindinglistcollectionview")
                        {
                            rowDescription.Cells.Add(new TableCell(new Paragraph(new Run(dataRow.ItemArray[i].ToString()))));
                        }
                        // To change the size of the table cell, override the RowSpan and ColumnSpan properties.
                        rowDescription.Cells[i].ColumnSpan = 4;
                        rowDescription.Cells[i].Padding = new Thickness(4);
                        rowDescription.Cells[i].BorderBrush = System.Windows.Media.Brushes.DarkGray;
                        // Cells draw only their right and bottom borders while the table draws top
                        // and left, so each grid line appears once.
                        rowDescription.Cells[i].BorderThickness = new Thickness(0, 0, 1, 1);
                    }
                    rowHeader.Rows.Add(rowDescription);
                    table.RowGroups.Add(rowHeader);
                }

                doc.Blocks.Add(table);
                // The document is printed with an empty job description.
                printDialog.PrintDocument(((System.Windows.Documents.IDocumentPaginatorSource)doc).DocumentPaginator, string.Empty);

            }

        }


    }
}
