/*
 * A compensation table of the firmware in use (CompInfoBases): Length points, each an axis value
 * (parameter AxisStartWith + i) and the compensation there (ValueStartWith + i), as a table for the
 * grids, rebuilt from the parameters by UpdateData.
 */
using System.ComponentModel;
using System.Data;
using Seltefen.Models;

namespace Seltefen.Priv
{
    public class CompData : INotifyPropertyChanged
    {
        public CompData(CompInfoBase info)
        {
            Info = info;
            UpdateData();
        }

        /// <summary>Raised with "Data" when the table is rebuilt.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public CompInfoBase Info { get; }

        /// <summary>One row per point: the axis value ("X") and the compensation ("Y"), captioned with TradCol0 / TradCol1.</summary>
        public DataTable Data { get; private set; }

        /// <summary>Takes the table again from the parameters, as they are after a write.</summary>
        public void UpdateData()
        {
            Dispaccio d = Dispaccio.Instance;
            DataTable t = new DataTable(Info.CodComp);
            t.Columns.Add("X", typeof(double)).Caption = d.GetTranslation(Info.TradCol0);
            t.Columns.Add("Y", typeof(double)).Caption = d.GetTranslation(Info.TradCol1);
            for (int i = 0; i < Info.Length; i++)
                t.Rows.Add(d.ViewModelOneInstance.GetParametroByName(Info.AxisStartWith + i).ValueDouble, d.ViewModelOneInstance.GetParametroByName(Info.ValueStartWith + i).ValueDouble);
            Data = t;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Data"));
        }
    }
}
