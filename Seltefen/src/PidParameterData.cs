/*
 * Feeds a bound grid with diagnostic parameter data in one of four layouts picked by Switch. The
 * grid reads DataXGrid, whose getter rebuilds the columns when the dictionary or Switch changed
 * since the last read, then always refills every row from the shared Dispaccio lists. Refresh
 * raises PropertyChanged so the binding reads DataXGrid again, and it does nothing when no one
 * listens. In mode 0, refilling the rows ends with UpdateValues, which decodes the raw response
 * slots into each PidParameter and copies the results into the value column. CheckChange applies
 * the selection rules and keeps the profile's comma-joined list of selected codes in step with
 * each entry's IsSelected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Seltefen
{
    /// <summary>
    /// One DataTable holds both columns and rows for every mode and is cleared and refilled in
    /// place, so the view handed to the grid is always that table's DefaultView.
    /// </summary>
    public class PidParameterData : DatagridBase, INotifyPropertyChanged, IObserver
    {
        /// <summary>
        /// Never replaced, only cleared and refilled by CreateColumns and UpdateData.
        /// </summary>
        private DataTable Data = new DataTable();
        /// <summary>
        /// Dictionary code the current column headers were built with; DataXGrid compares it on
        /// each read to catch a language change.
        /// </summary>
        private string CreateLanguage = Priv.Dispaccio.Instance.DictionarInUse.CodDictionar;
        /// <summary>
        /// Set the Mode of Datagrid
        /// 0: All PID's with checkbox
        /// 1: Freeze PID's
        /// 2: Available standard
        /// 3: Vehicle Identification
        /// </summary>
        public int Switch;
        /// <summary>
        /// Switch value the columns were last built for in DataXGrid; it starts at 0, which matches
        /// the mode 0 columns the constructor builds with the default Switch of 0.
        /// </summary>
        private int Old;
        private bool _showonlyvalues;
        /// <summary>
        /// Lines shown in mode 2, one row per string; when null, mode 2 shows a single translated
        /// placeholder row instead.
        /// </summary>
        public List<string> Rows { get; set; }
        /// <summary>
        /// Names of every parameter in the messages of VALPIDREQOBD_00_A, OBDPIDSUPP_00_A and
        /// VALFRZOBD_00_A, filled once by the constructor and returned by BindingParameters.
        /// </summary>
        private List<string> listaPara = new List<string>();
        private Common.Shared sh = new Common.Shared();

        /// <summary>
        /// Costructor
        /// </summary>
        public PidParameterData()
        {
            // Creazione colonne
            CreateColumns();

            // Sottoscrizione Messaggio
            Models.MessageParameter mp = Priv.Dispaccio.Instance.MessageParameterList.FirstOrDefault(x => x.Parameter.Name == ParametersNameList.VALPIDREQOBD_00_A.ToString());
            // When no parameter named VALPIDREQOBD_00_A exists, nothing is subscribed and
            // BindingParameters stays empty.
            if (mp != null)
            {
                // Takes every parameter sharing that message code, and those of the messages of
                // the PIDs the car supports with its identification (OBDPIDSUPP_00_A) and of its
                // freeze frame (VALFRZOBD_00_A), so all their fields are observed and read while
                // the grid is on screen, not only the first one.
                string info = Priv.Dispaccio.Instance.GetMessageParameter("OBDPIDSUPP_00_A")?.CodMessage;
                string freeze = Priv.Dispaccio.Instance.GetMessageParameter("VALFRZOBD_00_A")?.CodMessage;
                IEnumerable<Models.MessageParameter> observed = from item in Priv.Dispaccio.Instance.MessageParameterList
                                                                where item.CodMessage == mp.CodMessage || item.CodMessage == info || item.CodMessage == freeze
                                                                select item;

                foreach (Models.MessageParameter elemento in observed)
                {
                    this.listaPara.Add(elemento.Parameter.Name);
                    elemento.Subscribe(this);
                }
            }
        }

        // PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        // Proprietà bindata
        public DataView DataXGrid
        {
            // Every read rebuilds all rows, so the binding reading this property again is what
            // refreshes the grid.
            get
            {
                // Cambiato linguaggio
                if (CreateLanguage != Priv.Dispaccio.Instance.DictionarInUse.CodDictionar)
                {
                    // The language check runs first; when the language and Switch both changed,
                    // this branch builds columns for the current Switch but leaves Old behind, so
                    // a later read builds them once more.
                    this.CreateColumns();
                    CreateLanguage = Priv.Dispaccio.Instance.DictionarInUse.CodDictionar;
                }
                else if (this.Switch != this.Old)
                {
                    this.Old = this.Switch;
                    this.CreateColumns();
                }

                // Rows are refilled on every read, even when the columns were kept.
                this.UpdateData();
                return this.Data.DefaultView;
            }
        }
        /// <summary>
        /// Returns the parameter names gathered and subscribed in the constructor.
        /// </summary>
        public override List<string> BindingParameters
        {
            get { return this.listaPara; }
        }

        /// <summary>
        /// PID Selezionato
        /// </summary>
        /// <param name="PID"></param>
        public void CheckChange(string PID, bool isSelected)
        {
            //Cerco la lista dei pid identici


            List<Models.PidParameter> pidlist =
                                    (from item in Priv.Dispaccio.Instance.PidParameterList
                                    where item.PID == PID
                                    select item).ToList();




            // One PID can map to several PidParameter entries, and the first entry's
            // FixedSelection decides for the whole group; the PID must have at least one entry in
            // PidParameterList. A fixed PID can't be cleared: the alert is shown and every entry
            // is forced back to selected, whatever isSelected was.
            if (pidlist.FirstOrDefault().FixedSelection)
            {
                // Lasciato selezionato
                Priv.Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Priv.Dispaccio.Instance.GetTranslation("txt_404"), true);
                foreach (Models.PidParameter elemento in pidlist)
                {
                    elemento.IsSelected = true;
                }
                this.Refresh();
            }
            else
            {
                if (isSelected)
                {
                    // Dispaccio decides from the PID whether it may join the monitored list; when
                    // it refuses, every entry is cleared instead of selected.
                    if (Priv.Dispaccio.Instance.CanAddPIDToMonitoredList(pidlist.FirstOrDefault().PID))
                    {

                        foreach (Models.PidParameter elemento in pidlist)
                        {
                            elemento.IsSelected = isSelected;
                            // The code is searched with its commas, so a code already present is
                            // not appended again, while one that only contains it is.
                            if (Priv.Dispaccio.Instance.UserProfileSettingsInUse.CodPidParameterSelectedList.IndexOf("," + elemento.CodPidParameter + ",") == -1)
                            {
                                // Each appended code is wrapped in its own commas, e.g. ",A," plus
                                // code B becomes ",A,,B,".
                                Priv.Dispaccio.Instance.UserProfileSettingsInUse.CodPidParameterSelectedList = Priv.Dispaccio.Instance.UserProfileSettingsInUse.CodPidParameterSelectedList + "," + elemento.CodPidParameter + ",";
                                // Runs once per appended code, so the monitored list follows the
                                // profile string after each change.
                                Priv.Dispaccio.Instance.UpdatePidParameterListMonitored();
                            }
                        }

                        this.Refresh();
                    }
                    else
                    {
                        foreach (Models.PidParameter elemento in pidlist)
                        {
                            // The alert is raised inside the loop, once per entry of the PID.
                            Priv.Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Priv.Dispaccio.Instance.GetTranslation("txt_404"), true);
                            elemento.IsSelected = false;
                        }
                       
                        this.Refresh();

                    }
                }
                else
                {
                    foreach (Models.PidParameter elemento in pidlist)
                    {
                        elemento.IsSelected = isSelected;
                        // Replace removes the code with its own commas, e.g. ",A,,B," without A
                        // becomes ",B,", and leaves codes that merely contain it; the monitored
                        // list is updated after each removal.
                        Priv.Dispaccio.Instance.UserProfileSettingsInUse.CodPidParameterSelectedList = Priv.Dispaccio.Instance.UserProfileSettingsInUse.CodPidParameterSelectedList.Replace("," + elemento.CodPidParameter + ",", string.Empty);
                        Priv.Dispaccio.Instance.UpdatePidParameterListMonitored();
                    }
                    this.Refresh();
                }



            }
        }


        /// <summary>
        /// Aggiorna dati
        /// </summary>
        public void Refresh()
        {
            // With no PropertyChanged listener nothing is rebuilt; with one, the columns are
            // rebuilt and the raised event makes the binding read DataXGrid, which refills the
            // rows.
            if (PropertyChanged != null)
            {
                this.CreateColumns();
                OnPropertyChanged("DataXGrid");
            }
        }

        /// <summary>
        /// Creazione Colonne
        /// </summary>
        private void CreateColumns()
        {
            var shared = new Common.Shared();

            // Columns are always cleared first, so a Switch outside 0 to 3 leaves a table with no
            // columns.
            Data.Columns.Clear();
            switch (this.Switch)
            {
                default:
                    return;

                case 0:
                    {
                        // Column order matters: UpdateData passes row values in exactly this
                        // order, and UpdateValues matches rows by the code in column 0 (PIDCODE)
                        // and writes into column 5, the txt_140 value column.
                        Data.Columns.Add("PIDCODE");
                        Data.Columns.Add("CODE");
                        Data.Columns.Add("PID");
                        shared.AddColumn(ref this.Data, Priv.Dispaccio.Instance.GetTranslation("txt_139"), typeof(string));
                        shared.AddColumn(ref this.Data, "SELECT", typeof(bool));
                        shared.AddColumn(ref this.Data, Priv.Dispaccio.Instance.GetTranslation("txt_140"), typeof(string));
                        shared.AddColumn(ref this.Data, "FIXED", typeof(bool));
                        break;
                    }

                case 1:
                    {
                        // Frozen values: PID number, translated name and stored value.
                        this.Data.Columns.Add("PID#");
                        shared.AddColumn(ref this.Data, Priv.Dispaccio.Instance.GetTranslation("txt_407"), typeof(string));
                        shared.AddColumn(ref this.Data, Priv.Dispaccio.Instance.GetTranslation("txt_140"), typeof(string));
                        break;
                    }

                case 2:
                    {
                        // A single column for the lines held in Rows.
                        shared.AddColumn(ref this.Data, Priv.Dispaccio.Instance.GetTranslation("txt_409"), typeof(string));
                        break;
                    }

                case 3:
                    {
                        // Label and value columns for the vehicle identification fields.
                        shared.AddColumn(ref this.Data, Priv.Dispaccio.Instance.GetTranslation("txt_406"), typeof(string));
                        shared.AddColumn(ref this.Data, Priv.Dispaccio.Instance.GetTranslation("txt_140"), typeof(string));
                        break;
                    }
            }
        }

        /// <summary>
        /// Aggiornamento DataTable
        /// </summary>
        private void UpdateData()
        {
            // Rows are cleared before the switch, so an unknown Switch returns an empty table.
            this.Data.Rows.Clear();

            // Case Dinamico
            switch (this.Switch)
            {

                default:
                    {
                        return;
                    }

                case 0:
                    {

                        for (int i = 0; i < Priv.Dispaccio.Instance.PidSupportedList.Count; i++)
                        {
                            List<Models.PidParameter> entries = null;
                            // With ShowOnlyValues only the selected entries of this PID are taken;
                            // otherwise all of them are.
                            if (ShowOnlyValues)
                            {
                                entries = (from item in Priv.Dispaccio.Instance.PidParameterList
                                           where item.PID == Priv.Dispaccio.Instance.PidSupportedList[i] && item.IsSelected == true
                                           select item).ToList();
                            }

                            else
                            {
                                entries = (from item in Priv.Dispaccio.Instance.PidParameterList
                                           where item.PID == Priv.Dispaccio.Instance.PidSupportedList[i]
                                           select item).ToList();
                            }


                            // For a PID with several entries, the first row carries the supported
                            // PID in CODE and its own code in PID. Further entries are listed only
                            // when ShowOnlyValues is set, each with the first entry's code in the
                            // PID column so they read as one group. With ShowOnlyValues off, only
                            // the first entry of such a PID is shown.
                            if (entries.Count > 1)
                            {
                                // IsSelected goes in as "True" or "False" text for the bool SELECT
                                // column; the value cell starts empty and is filled by
                                // UpdateValues.
                                Data.Rows.Add
                                (entries[0].CodPidParameter, Priv.Dispaccio.Instance.PidSupportedList[i], entries[0].CodPidParameter, Priv.Dispaccio.Instance.GetTranslation(entries[0].CodTranslation), entries[0].IsSelected.ToString(), string.Empty, entries[0].FixedSelection);
                                if (ShowOnlyValues)
                                {
                                    for (int index = 1; index < entries.Count; index++)
                                    {
                                        Data.Rows.Add(entries[index].CodPidParameter, entries[index].PID, entries[0].CodPidParameter, Priv.Dispaccio.Instance.GetTranslation(entries[index].CodTranslation), entries[index].IsSelected.ToString(), string.Empty, entries[index].FixedSelection);
                                    }
                                }
                            }
                            else if (entries.Count > 0)
                            {
                                // A PID with a single entry shows the PID text in both CODE and
                                // PID.
                                Data.Rows.Add
                                (entries[0].CodPidParameter, entries[0].PID, entries[0].PID, Priv.Dispaccio.Instance.GetTranslation(entries[0].CodTranslation), entries[0].IsSelected.ToString(), string.Empty, entries[0].FixedSelection);
                            }
                        }

                        // Aggiorno Sempre Valori
                        this.UpdateValues();
                        break;
                    }

                case 1:
                    {

                        for (int i = 0; i < Priv.Dispaccio.Instance.PidSupportedList.Count; i++)
                        {
                            List<Models.PidParameter> entries = (from item in Priv.Dispaccio.Instance.PidParameterList
                                                                 where item.PID == Priv.Dispaccio.Instance.PidSupportedList[i]
                                                                 select item).ToList();

                            for (int index = 0; index < entries.Count; index++)
                            {
                                // Entries whose FreezeValue is "err_frz" are skipped; a null
                                // FreezeValue is kept and shown as an empty value.
                                if (entries[index].FreezeValue == null || entries[index].FreezeValue != "err_frz")
                                {
                                    try
                                    {
                                        // The PID text goes through SELTEFENConvert, and only the
                                        // first element of the resulting array becomes the row's
                                        // number.
                                        int pidfree = Common.SELTEFENConvert.ToInt32(Common.SELTEFENConvert.StringHexToArrByte(entries[index].PID)[0]);
                                        string pidname = Priv.Dispaccio.Instance.GetTranslation(entries[index].CodTranslation);
                                        string valore = entries[index].FreezeValue ?? string.Empty;
                                        Data.Rows.Add(pidfree, pidname, valore);
                                    }
                                    catch (Exception e)
                                    {
                                        // A failed conversion is logged and only that entry is
                                        // left out; the loop carries on with the rest.
                                        Priv.Dispaccio.Instance.WriteErr(string.Format("Richiesta PID congelati Exception [{0}]", e));
                                    }
                                }
                            }
                        }
                        break;
                    }

                case 2:
                    {
                        // Each string in Rows becomes one single-cell row; an empty list gives no
                        // rows, while a null list gives the txt_380 placeholder.
                        if (this.Rows != null)
                        {
                            for (int i = 0; i < Rows.Count; i++)
                            {
                                Data.Rows.Add(Rows[i]);
                            }
                        }
                        else
                        {
                            Data.Rows.Add(Priv.Dispaccio.Instance.GetTranslation("txt_380"));
                        }

                        break;
                    }

                case 3:
                    {
                        // Each of the six identification fields gets a row only when it is not the
                        // empty string, labelled by its own translation key.
                        if (Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_01 != string.Empty)
                        {
                            Data.Rows.Add(Priv.Dispaccio.Instance.GetTranslation("OBDVIN_001"), Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_01);
                        }

                        if (Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_02 != string.Empty)
                        {
                            Data.Rows.Add(Priv.Dispaccio.Instance.GetTranslation("OBDVIN_002"), Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_02);
                        }

                        if (Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_03 != string.Empty)
                        {
                            Data.Rows.Add(Priv.Dispaccio.Instance.GetTranslation("OBDVIN_003"), Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_03);
                        }

                        if (Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_04 != string.Empty)
                        {
                            Data.Rows.Add(Priv.Dispaccio.Instance.GetTranslation("OBDVIN_004"), Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_04);
                        }

                        if (Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_05 != string.Empty)
                        {
                            Data.Rows.Add(Priv.Dispaccio.Instance.GetTranslation("OBDVIN_005"), Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_05);
                        }

                        if (Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_06 != string.Empty)
                        {
                            Data.Rows.Add(Priv.Dispaccio.Instance.GetTranslation("OBDVIN_006"), Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.OBDVIN_06);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Updates the values.
        /// </summary>
        private void UpdateValues()
        {

            //Recupero la risposta squadrata
            for (int ii = 0; ii < 0x10; ii++)
            {
                // Sixteen request slots, 0x00 to 0x0F, are named with two uppercase hex digits,
                // e.g. ii = 10 reads TABPIDREQOBD_0A. The slot's value, formatted the same way, is
                // the PID asked for there, e.g. 12 becomes "0C", and "00" marks an unused slot.
                int byteValue = Common.SELTEFENConvert.ToInt32(Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("TABPIDREQOBD_" + ii.ToString("X2")).Value);
                string PID = byteValue.ToString("X2");
                if (PID != "00")
                {
                    List<Models.PidParameter> entries = (from item in Priv.Dispaccio.Instance.PidParameterList
                                                         where item.PID == PID
                                                         select item).ToList();

                    for (int index = 0; index < entries.Count; index++)
                    {
                        // The four response bytes come from the slot's _A to _D parameters, each
                        // cast to byte. Every entry of that PID computes its own Value from the
                        // same four bytes.
                        byte[] Valore = { (byte)Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("VALPIDREQOBD_" + ii.ToString("X2") + "_A").Value, (byte)Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("VALPIDREQOBD_" + ii.ToString("X2") + "_B").Value, (byte)Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("VALPIDREQOBD_" + ii.ToString("X2") + "_C").Value, (byte)Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("VALPIDREQOBD_" + ii.ToString("X2") + "_D").Value };
                        entries[index].CalcValue(Valore, false);
                    }
                }
            }

            // Valori Calcolati
            try
            {

                // Copies the computed values into column 5 of each row found by its column 0 code.
                // Any exception inside the loop is swallowed and ends the pass, so later rows keep
                // their previous cells.
                for (int i = 0; i < Data.Rows.Count; i++)
                {
                    Models.PidParameter entry = (from item in Priv.Dispaccio.Instance.PidParameterList
                                                 where item.CodPidParameter == Data.Rows[i][0].ToString()
                                                 select item).FirstOrDefault();

                    // Rows whose code matches no entry keep their cell as it was.
                    if (entry != null)
                    {
                        // A value is shown only for a selected entry that has one; otherwise the
                        // cell is cleared.
                        if (entry.Value != null && entry.IsSelected == true)
                        {
                            Data.Rows[i][5] = entry.Value.ToString();
                        }
                        else
                        {
                            Data.Rows[i][5] = string.Empty;
                        }
                    }  
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mostra solo i PID selezionati
        /// </summary>
        public bool ShowOnlyValues
        {
            set
            {
                // Refresh runs only on a real change, so setting the same value again triggers no
                // rebuild.
                if (this._showonlyvalues != value)
                {
                    this._showonlyvalues = value;
                    this.Refresh();
                }
            }

            get { return this._showonlyvalues; }
        }
      
        /// <summary>
        /// Recomputes values into the rows already in the table, without rebuilding rows or raising
        /// PropertyChanged.
        /// </summary>
        public void ForceUPropertyChangedEvent()
        {
            this.UpdateValues();
        }

        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is passed; Refresh passes
        /// "DataXGrid" explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
