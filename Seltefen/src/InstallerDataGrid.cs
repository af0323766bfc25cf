/*
 * Feeds the installer data grid (InfoMap) from the unit's installer data: one row per slot, in slot
 * order, so that a row's index is the slot FUNC InfoInstallerReset#n clears. The first three
 * columns keep the slot, the kind of operation and the date as the unit holds them (the grid hides
 * them); then the operation, the date and the end of the code of the PC that made it. A change of
 * the unit's installer data makes the grid read DataXGrid again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen
{
    public class InstallerDataGrid : DatagridBase, INotifyPropertyChanged, IObserver
    {
        private readonly List<string> names;

        public InstallerDataGrid()
        {
            names = Enumerable.Range(0, Shared.InstallerSlots).SelectMany(i => new[] { "DATIINST_TYPE_0" + i, "DATIINST_DATE_0" + i, "DATIINST_PC_0" + i })
                              .Where(x => Dispaccio.Instance.GetMessageParameter(x) != null).ToList();
            names.ForEach(x => Dispaccio.Instance.GetMessageParameter(x).Subscribe(this));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override List<string> BindingParameters => names;

        /// <summary>The rows of the slots the firmware in use carries.</summary>
        public DataView DataXGrid
        {
            get
            {
                Dispaccio d = Dispaccio.Instance;
                DataTable t = new DataTable();
                t.Columns.Add("SLOT");
                t.Columns.Add("TYPE");
                t.Columns.Add("DATE");
                t.Columns.Add(d.GetTranslation("txt_inst_op"));
                t.Columns.Add(d.GetTranslation("txt_inst_date"));
                t.Columns.Add(d.GetTranslation("txt_inst_pc"));
                for (int i = 0; names.Contains("DATIINST_TYPE_0" + i); i++)
                {
                    int type = SELTEFENConvert.ToInt32(d.ViewModelOneInstance.GetParametroByName("DATIINST_TYPE_0" + i).Value);
                    int date = SELTEFENConvert.ToInt32(d.ViewModelOneInstance.GetParametroByName("DATIINST_DATE_0" + i)?.Value);
                    bool used = type != 0 && type != (int)EnumECUCfgOperationType.EMPTY;
                    t.Rows.Add(i, type, date,
                        used ? ((EnumECUCfgOperationType)type).ToString() : string.Empty,
                        used && DateTime.TryParseExact(date.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day) ? day.ToShortDateString() : string.Empty,
                        used ? SELTEFENConvert.ToString(d.ViewModelOneInstance.GetParametroByName("DATIINST_PC_0" + i)?.Value) : string.Empty);
                }
                return t.DefaultView;
            }
        }

        /// <summary>The unit's installer data changed.</summary>
        public void ForceUPropertyChangedEvent()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DataXGrid)));
        }
    }
}
