/*
 * Builds one in-memory ADO.NET DataSet in the constructor from two embedded resources. The data
 * resource goes through CriptCom.DecriptMsg and is then gunzipped; the schema resource only goes
 * through DecriptMsg, and the schema is applied before the data is read. Every reader then walks a
 * named DataTable row by row, copies column values into newly created model objects, and returns
 * them as a list wrapped in AsQueryable, so LINQ on the result runs in memory over fresh
 * instances. Public overloads pass a CreateObjectCollection flag of true to fill navigation
 * properties, while the nested lookups they make pass false, so hydration stops one level deep. An
 * empty code argument means every row, and a non-empty code usually stops at the first match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seltefen.Common;
using Seltefen.Interface;
using Seltefen.Priv;
using Seltefen.Models;
using System.Data;
using System.IO.Compression;
using Sentry.Protocol;

namespace Seltefen.Repo
{
    /// <summary>
    /// Implements IDataRepository and IDisposable over the single DataSet in DB. The whole resource
    /// decode runs in the constructor, so every new instance repeats it and holds its own copy of
    /// all tables.
    /// </summary>
    public class DataRepositoryFile : IDataRepository, IDisposable
    {
        #region declaration

        /// <summary>
        /// Holds every table read from the embedded resources and is shared by all readers, which
        /// look tables up by name. DataSet.Tables[name] yields null for a name the schema does not
        /// declare. Readers that test for null then return an empty result.
        /// </summary>
        protected DataSet DB;
        #endregion

        #region basic

        /// <summary>
        /// Fills DB before any reader can run. An exception from reading, decoding, decompressing
        /// or parsing escapes the constructor, so no instance is returned with a partly loaded
        /// DataSet.
        /// </summary>
        public DataRepositoryFile()
        {
            if (DB == null)
            {
                DB = new DataSet();

                Shared sh = new Shared();
                // Receives the inflated data bytes and is the stream DB.ReadXml finally reads. It
                // is disposed at the end of the constructor, after the tables hold the rows.
                MemoryStream resultStream = new MemoryStream();
                // The same CriptCom instance, built with true, serves both the data resource and
                // the schema resource.
                CriptCom Crypt = new CriptCom(true);
                byte[] byteArray;

                //readdata
                Stream sA = sh.GetResourceStream("res.a");
                using (BinaryReader bR = new BinaryReader(sA))
                {
                    // ReadBytes is asked for the full length the stream reports, so the whole
                    // resource lands in byteArray in a single call before the reader and its
                    // stream are disposed.
                    byteArray = bR.ReadBytes(SELTEFENConvert.ToInt32(sA.Length));
                }
                // Only the output of DecriptMsg is wrapped here. The gzip layer below reads this
                // buffer, so DecriptMsg must run before decompression.
                MemoryStream resultStreamM = new MemoryStream(Crypt.DecriptMsg(byteArray));


                // GZipStream in Decompress mode inflates from resultStreamM, and CopyTo pulls all
                // inflated bytes into resultStream. Disposing the decompressor also closes
                // resultStreamM, because leaveOpen is not passed.
                GZipStream Decompressor = new GZipStream(resultStreamM, System.IO.Compression.CompressionMode.Decompress);
                Decompressor.CopyTo(resultStream);
                Decompressor.Dispose();
                // CopyTo leaves resultStream positioned at its end. Without rewinding to 0,
                // ReadXml would start at the end and load no rows.
                resultStream.Position = 0;

                //readschema
                Stream sB = sh.GetResourceStream("res.b");
                using (BinaryReader bR = new BinaryReader(sB))
                {
                    // byteArray is reassigned for the schema resource. The data bytes are
                    // unaffected because they were already inflated into resultStream.
                    byteArray = bR.ReadBytes(SELTEFENConvert.ToInt32(sB.Length));
                }

                // The schema bytes are passed through DecriptMsg but, unlike the data, are not
                // gunzipped. They go straight to ReadXmlSchema.
                resultStreamM = new MemoryStream(Crypt.DecriptMsg(byteArray));

                // The schema must be loaded before ReadXml, so that the data fills the declared
                // tables and column types rather than a layout inferred from the XML with string
                // columns.
                DB.ReadXmlSchema(resultStreamM);

                //clear relations
                DB.Relations.Clear();
                ////clear all constraints
                DB.EnforceConstraints = false;
                // Each table's constraints are cleared inside try/catch. A table whose Clear
                // throws is skipped for now, and the loop still reaches the remaining tables.
                foreach (DataTable dt in DB.Tables)
                {
                    try
                    {
                        dt.Constraints.Clear();
                    }
                    catch
                    {

                    }
                }

                // The same clear runs over every table again after the first pass has removed what
                // it could from all of them. This gives any table skipped above a second attempt.
                foreach (DataTable dt in DB.Tables)
                {
                    try
                    {
                        dt.Constraints.Clear();
                    }
                    catch
                    {

                    }
                }

                //read data
                foreach (DataTable dt in DB.Tables)
                {
                    // BeginLoadData suspends notifications, index maintenance and constraint
                    // checks on each table while ReadXml adds rows. It is paired with EndLoadData
                    // after the read.
                    dt.BeginLoadData();
                }
                // Loads the inflated XML into the tables declared by the schema. Relations and
                // constraints are already gone and EnforceConstraints is false, so duplicate keys
                // or child rows without a parent are kept as they are rather than rejected.
                DB.ReadXml(resultStream);
                foreach (DataTable dt in DB.Tables)
                {
                    // EndLoadData restores normal per-table behaviour once every row is in, after
                    // all tables have finished loading.
                    dt.EndLoadData();
                }
                resultStream.Dispose();
            }
        }

        public virtual void Dispose()
        {

        }

        public object getDB()
        {
            return null;
        }

        #endregion

        #region Hardware
        /// <summary>
        /// Entry point used by callers that want each hardware together with its firmware list. It
        /// delegates with the flag set to true.
        /// </summary>
        public virtual IQueryable<Hardware> GetAllHardwares()
        {
            return GetAllHardwares(true);
        }

        /// <summary>
        /// Builds one Hardware per row of Hardwares, in table order. A missing table gives an empty
        /// result. With the flag true, each hardware receives the firmwares that share its
        /// HardwareId. Those firmwares are built with the flag false, so they do not load their own
        /// Hardware and recurse back into this method.
        /// </summary>
        private IQueryable<Hardware> GetAllHardwares(Boolean CreateObjectCollection)
        {
            #region "Hardware"
            List<Hardware> list = new List<Hardware>();
            DataTable t = DB.Tables["Hardwares"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    // Every column is converted through SELTEFENConvert except HardwareName, which
                    // uses ToString, so a DBNull name arrives as an empty string.
                    Hardware h = new Hardware()
                    {
                        CodHardware = SELTEFENConvert.ToString(row["CodHardware"]),
                        HardwareName = row["HardwareName"].ToString(),
                        HWType = SELTEFENConvert.ToInt32(row["HWType"]),
                        NCil = SELTEFENConvert.ToInt32(row["NCil"]),
                        NameToUI = SELTEFENConvert.ToString(row["NameToUI"]),
                        HardwareId = SELTEFENConvert.ToInt32(row["HardwareId"]),
                        NumPin = SELTEFENConvert.ToInt32(row["NumPin"]),
                        HasSwitchAndSerialShared = SELTEFENConvert.ToBoolean(row["HasSwitchAndSerialShared"]),
                        HasInternalGAPSensor = SELTEFENConvert.ToBoolean(row["HasInternalGAPSensor"]),
                        HasInternalMAPSensor = SELTEFENConvert.ToBoolean(row["HasInternalMAPSensor"]),
                        HasSecondEvGas = SELTEFENConvert.ToBoolean(row["HasSecondEvGas"]),
                        HasRPM = SELTEFENConvert.ToBoolean(row["HasRPM"]),
                        CanReadRPMFromInjector = SELTEFENConvert.ToBoolean(row["CanReadRPMFromInjector"]),
                        HasRPMPulseCounter = SELTEFENConvert.ToBoolean(row["HasRPMPulseCounter"]),
                        HasRPMFastRead = SELTEFENConvert.ToBoolean(row["HasRPMFastRead"]),
                        TypeHW = SELTEFENConvert.ToInt32(row["TypeHW"]),
                        Revision = SELTEFENConvert.ToInt32(row["Revision"]),
                        SupportCodeMask = SELTEFENConvert.ToBoolean(row["SupportCodeMask"]),
                        GenerateCodeMask = SELTEFENConvert.ToBoolean(row["GenerateCodeMask"]),
                        HasObdCan = SELTEFENConvert.ToBoolean(row["HasObdCan"]),
                        HasObdLin = SELTEFENConvert.ToBoolean(row["HasObdLin"]),
                        UpdateNeedKeyOff = SELTEFENConvert.ToBoolean(row["UpdateNeedKeyOff"]),
                        NumLambdaInputChannels = SELTEFENConvert.ToInt32(row["NumLambdaInputChannels"]),
                        NumLambdaOutputChannels = SELTEFENConvert.ToInt32(row["NumLambdaOutputChannels"]),

                    };
                    if (CreateObjectCollection)
                    {
                        // The full firmware list is rebuilt for every hardware row, so the work
                        // grows with hardware count times firmware count. ToList always assigns a
                        // list. Example: a hardware with HardwareId 4 collects every firmware
                        // whose HardwareId converts to 4, or an empty list if there are none.
                        h.Firmwares = GetAllFirmwares(false, String.Empty).Where(x => x.HardwareId == h.HardwareId).ToList();
                    }
                    list.Add(h);
                }
            }
            #endregion

            return list.AsQueryable();
        }

        public virtual Boolean AddNewHardware(Hardware h)
        {
            return false;
        }

        public virtual Boolean UpdateHardware(Hardware h)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateHardware(Hardware h)
        {
            return false;
        }

        #endregion

        #region Firmware

        /// <summary>
        /// Returns all firmwares with Hardware, Superset and FirmwaresMessages filled, by
        /// delegating with the flag true and no code filter.
        /// </summary>
        public virtual IQueryable<Firmware> GetAllFirmwares()
        {
            return GetAllFirmwares(true, string.Empty);
        }

        /// <summary>
        /// Builds Firmware objects from the Firmwares table. An empty codFirmware keeps every row.
        /// Any other value keeps only rows whose CodFirmware text equals it and stops at the first
        /// one, so duplicate codes give a single result. A null code matches nothing, because it
        /// neither equals string.Empty nor any cell's text.
        /// </summary>
        private IQueryable<Firmware> GetAllFirmwares(Boolean CreateObjectCollection, String codFirmware)
        {
            #region "Firmware"
            List<Firmware> list = new List<Firmware>();
            DataTable t = DB.Tables["Firmwares"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    // Example: for codFirmware F2 over rows F1, F2, F2, the second row is built
                    // and added, and the break below ends the scan before the third row is read.
                    if (codFirmware == string.Empty || row["CodFirmware"].ToString() == codFirmware)
                    {
                        // IDSuperset is read as a nullable int, so a firmware may belong to no
                        // superset. HardwareId is a plain int and is the key used to join back to
                        // hardware.
                        Firmware f = new Firmware()
                        {
                            CodFirmware = row["CodFirmware"].ToString(),
                            Date = SELTEFENConvert.ToDateTime(row["Date"]),
                            Description = row["Description"].ToString(),
                            IDSuperset = SELTEFENConvert.TointNullable(row["IDsuperset"]),
                            UpdateMandatory = SELTEFENConvert.ToBoolean(row["UpdateMandatory"]),
                            Version = row["Version"].ToString(),
                            MemoryToWrite = row["MemoryToWrite"].ToString(),
                            FileData = row["FileData"].ToString(),
                            NewFeatures = row["NewFeatures"].ToString(),
                            HardwareId = SELTEFENConvert.ToInt32(row["HardwareId"])
                        };
                        if (CreateObjectCollection)
                        {
                            // Hardware and Superset are fetched with their own flag false, so
                            // neither reloads firmware lists. FirstOrDefault leaves either
                            // property null when no row matches. A null IDSuperset never equals a
                            // superset's int id, so such a firmware gets no Superset.
                            f.Hardware = GetAllHardwares(false).FirstOrDefault(x => x.HardwareId == f.HardwareId);
                            f.Superset = GetAllSupersets(false).FirstOrDefault(x => x.IDSuperset == f.IDSuperset);

                            #region firmwares and messages
                            // FirmwaresMessages is created only when the first matching link
                            // arrives. A firmware with no messages therefore keeps it null rather
                            // than empty, and callers must test for null.
                            foreach (FirmwareMessage fm in GetAllFirmwareMessages(false).Where(x => x.CodFirmware == f.CodFirmware))
                            {
                                if (f.FirmwaresMessages == null)
                                {
                                    f.FirmwaresMessages = new List<FirmwareMessage>();
                                }
                                f.FirmwaresMessages.Add(fm);
                            }
                            #endregion
                        }
                        list.Add(f);

                        // A non-empty code means a one-row lookup, so the scan ends right after
                        // the first match instead of reading the rest of the table.
                        if (codFirmware != string.Empty)
                        {
                            break;
                        }
                    }
                }
            }
            #endregion

            return list.AsQueryable();
        }

        /// <summary>
        /// Returns the first firmware whose CodFirmware equals id, built without navigation
        /// properties, or null when no row has that code.
        /// </summary>
        public virtual Firmware GetFirmwareByID(string id)
        {
            return GetAllFirmwares(false, id).FirstOrDefault();
        }

        public virtual Boolean AddNewFirmware(Firmware h)
        {

            return false;
        }

        public virtual Boolean UpdateFirmware(Firmware h)
        {

            return false;
        }

        public virtual Boolean AddOrUpdateFirmware(Firmware h)
        {
            return false;
        }

        #endregion

        #region Command

        /// <summary>
        /// Returns all commands. Commands have no navigation properties here, so the flag changes
        /// nothing in the result.
        /// </summary>
        public virtual IQueryable<Command> GetAllCommands()
        {
            return GetAllCommands(true);
        }

        /// <summary>
        /// Copies CodCommand, CommandCode and Name from each Commands row, with Description always
        /// empty. Map and message readers call this once for every command code they resolve, so
        /// the full list is rebuilt on each lookup.
        /// </summary>
        private IQueryable<Command> GetAllCommands(Boolean CreateObjectCollection)
        {
            List<Command> list = new List<Command>();
            DataTable t = DB.Tables["Commands"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                Command p = new Command();

                p.CodCommand = t.Rows[i]["CodCommand"].ToString();
                p.CommandCode = t.Rows[i]["CommandCode"].ToString();
                p.Description = string.Empty;
                p.Name = t.Rows[i]["Name"].ToString();

                list.Add(p);
            }
            return list.AsQueryable();
        }

        public virtual Command GetCommandByID(string id)
        {
            return new Command();
        }

        public virtual Boolean AddNewCommand(Command c)
        {
            return false;
        }

        public virtual Boolean UpdateCommand(Command c)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateCommand(Command c)
        {
            return false;
        }

        #endregion

        #region Parameter

        public virtual IQueryable<Parameter> GetAllParameters()
        {
            return GetAllParameters(true, string.Empty);
        }

        /// <summary>
        /// A row matches when CodParameter is empty or equals either the row's CodParameter or its
        /// Name, so one argument serves as code or name. A non-empty argument stops at the first
        /// match in table order. Example: with rows (P1, RPM) then (P2, P1), the argument P1
        /// returns the first row by code and never reaches the second, whose Name also matches.
        /// </summary>
        private IQueryable<Parameter> GetAllParameters(Boolean CreateObjectCollection, String CodParameter)
        {
            List<Parameter> list = new List<Parameter>();
            DataTable t = DB.Tables["Parameters"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (CodParameter == string.Empty || t.Rows[i]["CodParameter"].ToString() == CodParameter || t.Rows[i]["Name"].ToString() == CodParameter)
                {
                    Parameter p = new Parameter();

                    p.Accessibility = SELTEFENConvert.ToInt32(t.Rows[i]["Accessibility"]);
                    p.CodParameter = t.Rows[i]["CodParameter"].ToString();
                    p.ConversionModel = t.Rows[i]["ConversionModel"].ToString();
                    p.Default = t.Rows[i]["Default"].ToString();
                    // Description is never read from the table and is always empty for parameters
                    // built here.
                    p.Description = string.Empty;
                    p.Name = t.Rows[i]["Name"].ToString();
                    p.Type = SELTEFENConvert.ToInt32(t.Rows[i]["Type"]);
                    // MinValue and MaxValue are nullable, so a parameter can have no lower or
                    // upper bound. Both are converted with TointNullable.
                    p.MinValue = SELTEFENConvert.TointNullable(t.Rows[i]["MinValue"]);
                    p.MaxValue = SELTEFENConvert.TointNullable(t.Rows[i]["MaxValue"]);
                    p.CodTranslation = SELTEFENConvert.ToString(t.Rows[i]["CodTranslation"]);
                    p.TAG = SELTEFENConvert.ToString(t.Rows[i]["TAG"]);
                    p.RequestPolling = SELTEFENConvert.ToBoolean(t.Rows[i]["RequestPolling"]);
                    list.Add(p);
                    if (CodParameter != string.Empty)
                    {
                        break;
                    }
                }
            }
            return list.AsQueryable();
        }

        /// <summary>
        /// Looks a parameter up by code or by name through the private reader. On a miss it returns
        /// a new, empty Parameter rather than null, so a null check cannot detect that nothing was
        /// found.
        /// </summary>
        public virtual Parameter GetParameterByParaName(string name)
        {
            Parameter r = new Parameter();

            List<Parameter> l = GetAllParameters(false, name).ToList();
            if (l.Count > 0)
            {
                r = l[0];
            }

            return r;
        }

        public virtual Boolean AddNewParameter(Parameter p)
        {
            return false;
        }

        public virtual Boolean UpdateParameter(Parameter p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateParameter(Parameter p)
        {
            return false;
        }

        public virtual Boolean DeleteParameter(Parameter p)
        {
            return false;
        }

        #endregion

        #region MessageParameter

        public virtual IQueryable<MessageParameter> GetAllMessageParameters()
        {
            return GetAllMessageParameters(true, string.Empty);
        }

        /// <summary>
        /// Builds message-to-parameter links from MessageParameters, optionally for one CodMessage.
        /// Every matching row is kept in table order, with no break, because one message has many
        /// parameters. With the flag true, each link receives a Parameter copied from the
        /// Parameters table through a linear scan.
        /// </summary>
        private IQueryable<MessageParameter> GetAllMessageParameters(Boolean CreateObjectCollection, String codMessage)
        {
            List<MessageParameter> list = new List<MessageParameter>();
            DataTable t = DB.Tables["MessageParameters"];
            DataTable tP = DB.Tables["Parameters"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (codMessage == string.Empty || t.Rows[i]["CodMessage"].ToString() == codMessage)
                {
                    MessageParameter fm = new MessageParameter();
                    fm.CodMessage = t.Rows[i]["CodMessage"].ToString();
                    fm.CodParameter = t.Rows[i]["CodParameter"].ToString();
                    fm.Position = SELTEFENConvert.ToInt32(t.Rows[i]["Position"]);

                    if (CreateObjectCollection)
                    {
                        // Parameter is created before the scan. A link whose CodParameter has no
                        // row in Parameters therefore still gets a non-null, empty Parameter. The
                        // scan stops at the first row with that code.
                        fm.Parameter = new Parameter();
                        for (int i2 = 0; i2 < tP.Rows.Count; i2++)
                        {
                            if (tP.Rows[i2]["CodParameter"].ToString() == fm.CodParameter)
                            {
                                // This column-by-column copy mirrors GetAllParameters. A column
                                // added there must also be added here and in the Full list reader,
                                // or linked parameters will lack it.
                                fm.Parameter.Accessibility = SELTEFENConvert.ToInt32(tP.Rows[i2]["Accessibility"]);
                                fm.Parameter.CodParameter = tP.Rows[i2]["CodParameter"].ToString();
                                fm.Parameter.ConversionModel = tP.Rows[i2]["ConversionModel"].ToString();
                                fm.Parameter.Default = tP.Rows[i2]["Default"].ToString();
                                fm.Parameter.Description = string.Empty;
                                fm.Parameter.Name = tP.Rows[i2]["Name"].ToString();
                                fm.Parameter.Type = SELTEFENConvert.ToInt32(tP.Rows[i2]["Type"]);
                                fm.Parameter.MinValue = SELTEFENConvert.TointNullable(tP.Rows[i2]["MinValue"]);
                                fm.Parameter.MaxValue = SELTEFENConvert.TointNullable(tP.Rows[i2]["MaxValue"]);
                                fm.Parameter.CodTranslation = SELTEFENConvert.ToString(tP.Rows[i2]["CodTranslation"]);
                                fm.Parameter.TAG = SELTEFENConvert.ToString(tP.Rows[i2]["TAG"]);
                                fm.Parameter.RequestPolling = SELTEFENConvert.ToBoolean(tP.Rows[i2]["RequestPolling"]);
                                break;
                            }
                        }
                    }

                    list.Add(fm);
                }
            }
            return list.AsQueryable();
        }

        /// <summary>
        /// Returns a message's links with Parameter filled, in table order. They are not sorted by
        /// Position.
        /// </summary>
        public virtual IQueryable<MessageParameter> GetAllMessageParametersByMessageID(string id)
        {
            return GetAllMessageParameters(true, id);
        }

        /// <summary>
        /// Returns a message's links sorted by Position, without their Parameter. Single quotes are
        /// doubled so the code stays inside the filter's string literal: A'B becomes
        /// CodMessage='A''B'. A null code is treated as empty and selects rows with an empty
        /// CodMessage.
        /// </summary>
        public virtual List<MessageParameter> GetAllMessageParametersByMessageID_LIST(string codMessage)
        {
            List<MessageParameter> list = new List<MessageParameter>();
            DataTable t = DB.Tables["MessageParameters"];
            DataTable tP = DB.Tables["Parameters"];
            // DefaultView belongs to the table and is shared. The RowFilter and Sort set here stay
            // on it after return until the next caller that sets them, such as the other list
            // reader or GetAllTranslations on its own table.
            DataView dv = t.DefaultView;
            dv.RowFilter = "CodMessage='" + (codMessage ?? string.Empty).Replace("'", "''") + "'";
            dv.Sort = "Position";
            // ToTable copies the filtered, sorted view into a separate table. The loop reads that
            // copy in Position order, without walking the shared rows.
            t = dv.ToTable();
            for (int i = 0; i < t.Rows.Count; i++)
            {
                MessageParameter fm = new MessageParameter();
                fm.CodMessage = t.Rows[i]["CodMessage"].ToString();
                fm.CodParameter = t.Rows[i]["CodParameter"].ToString();
                fm.Position = SELTEFENConvert.ToInt32(t.Rows[i]["Position"]);
                list.Add(fm);
            }
            return list;
        }

        /// <summary>
        /// Uses the same DefaultView filter and Position sort as the _LIST variant, but also
        /// attaches each link's Parameter from the Parameters table.
        /// </summary>
        public virtual List<MessageParameter> GetAllMessageParametersByMessageID_LISTFull(string codMessage)
        {
            List<MessageParameter> list = new List<MessageParameter>();
            DataTable t = DB.Tables["MessageParameters"];
            DataTable tP = DB.Tables["Parameters"];
            DataView dv = t.DefaultView;
            dv.RowFilter = "CodMessage='" + (codMessage ?? string.Empty).Replace("'", "''") + "'";
            dv.Sort = "Position";
            t = dv.ToTable();
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (codMessage == string.Empty || t.Rows[i]["CodMessage"].ToString() == codMessage)
                {
                    MessageParameter fm = new MessageParameter();
                    fm.CodMessage = t.Rows[i]["CodMessage"].ToString();
                    fm.CodParameter = t.Rows[i]["CodParameter"].ToString();
                    fm.Position = SELTEFENConvert.ToInt32(t.Rows[i]["Position"]);
                    // Parameter is created before the lookup, so an unknown CodParameter yields an
                    // empty Parameter object rather than null.
                    fm.Parameter = new Parameter();
                    for (int i2 = 0; i2 < tP.Rows.Count; i2++)
                    {
                        if (tP.Rows[i2]["CodParameter"].ToString() == fm.CodParameter)
                        {
                            fm.Parameter.Accessibility = SELTEFENConvert.ToInt32(tP.Rows[i2]["Accessibility"]);
                            fm.Parameter.CodParameter = tP.Rows[i2]["CodParameter"].ToString();
                            fm.Parameter.ConversionModel = tP.Rows[i2]["ConversionModel"].ToString();
                            fm.Parameter.Default = tP.Rows[i2]["Default"].ToString();
                            fm.Parameter.Description = string.Empty;
                            fm.Parameter.Name = tP.Rows[i2]["Name"].ToString();
                            fm.Parameter.Type = SELTEFENConvert.ToInt32(tP.Rows[i2]["Type"]);
                            fm.Parameter.MinValue = SELTEFENConvert.TointNullable(tP.Rows[i2]["MinValue"]);
                            fm.Parameter.MaxValue = SELTEFENConvert.TointNullable(tP.Rows[i2]["MaxValue"]);
                            fm.Parameter.CodTranslation = SELTEFENConvert.ToString(tP.Rows[i2]["CodTranslation"]);
                            fm.Parameter.TAG = SELTEFENConvert.ToString(tP.Rows[i2]["TAG"]);
                            fm.Parameter.RequestPolling = SELTEFENConvert.ToBoolean(tP.Rows[i2]["RequestPolling"]);
                            break;
                        }
                    }

                    list.Add(fm);
                }
            }
            return list;
        }


        public virtual Boolean AddOrUpdateMessageParameter(MessageParameter mp)
        {
            return false;
        }

        #endregion

        #region Firmware Message

        public virtual IQueryable<FirmwareMessage> GetAllFirmwareMessages()
        {
            return GetAllFirmwareMessages(true);
        }

        /// <summary>
        /// Builds firmware-to-message links from FirmwareMessages, in table order. With the flag
        /// true, each link gets its Firmware, Message and Superset, each fetched with the flag
        /// false so the hydration stops there.
        /// </summary>
        private IQueryable<FirmwareMessage> GetAllFirmwareMessages(Boolean CreateObjectCollection)
        {
            List<FirmwareMessage> list = new List<FirmwareMessage>();
            DataTable t = DB.Tables["FirmwareMessages"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                FirmwareMessage fm = new FirmwareMessage();
                fm.CodFirmware = t.Rows[i]["CodFirmware"].ToString();
                fm.CodMessage = t.Rows[i]["CodMessage"].ToString();
                fm.IDSuperset = SELTEFENConvert.TointNullable(t.Rows[i]["IDSuperset"]);

                if (CreateObjectCollection)
                {
                    // GetAllFirmwares already filters by this code and returns at most one
                    // firmware. FirstOrDefault yields null when the code is missing from
                    // Firmwares.
                    fm.Firmware = GetAllFirmwares(false, fm.CodFirmware).FirstOrDefault(x => x.CodFirmware == fm.CodFirmware);
                    // Message is taken with First, so every CodMessage in this table must exist in
                    // Messages, or the call throws InvalidOperationException.
                    fm.Message = GetAllMessages(false, fm.CodMessage).First();
                    fm.Superset = GetAllSupersets(false).FirstOrDefault(x => x.IDSuperset == fm.IDSuperset);
                }

                list.Add(fm);
            }

            return list.AsQueryable();
        }

        /// <summary>
        /// Public variant keyed on an exact CodFirmware match that lets the caller choose the flag.
        /// Unlike the private firmware reader, it keeps every matching row, because one firmware
        /// has many message links.
        /// </summary>
        public virtual IQueryable<FirmwareMessage> GetFirmwareMessagesByFirmwareID(Boolean CreateObjectCollection, string id)
        {
            List<FirmwareMessage> list = new List<FirmwareMessage>();
            DataTable t = DB.Tables["FirmwareMessages"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (t.Rows[i]["CodFirmware"].ToString() == id)
                {
                    FirmwareMessage fm = new FirmwareMessage();
                    fm.CodFirmware = t.Rows[i]["CodFirmware"].ToString();
                    fm.CodMessage = t.Rows[i]["CodMessage"].ToString();
                    fm.IDSuperset = SELTEFENConvert.TointNullable(t.Rows[i]["IDSuperset"]);

                    if (CreateObjectCollection)
                    {
                        fm.Firmware = GetAllFirmwares(false, fm.CodFirmware).FirstOrDefault(x => x.CodFirmware == fm.CodFirmware);
                        fm.Message = GetAllMessages(false, fm.CodMessage).First();
                        fm.Superset = GetAllSupersets(false).FirstOrDefault(x => x.IDSuperset == fm.IDSuperset);
                    }

                    list.Add(fm);
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddOrUpdateFirmwareMessage(FirmwareMessage fm)
        {
            return false;
        }

        #endregion

        #region Superset

        public virtual IQueryable<Superset> GetAllSupersets()
        {

            return GetAllSupersets(true);
        }

        /// <summary>
        /// Builds one Superset per row, with its nullable timing and error fields. With the flag
        /// true, it gathers the firmwares and firmware links whose nullable IDSuperset equals this
        /// superset's int id. Rows with a null IDSuperset never join any superset.
        /// </summary>
        private IQueryable<Superset> GetAllSupersets(Boolean CreateObjectCollection)
        {
            List<Superset> list = new List<Superset>();
            DataTable t = DB.Tables["Supersets"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                Superset s = new Superset();
                s.Description = t.Rows[i]["Description"].ToString();
                s.IDSuperset = SELTEFENConvert.ToInt32(t.Rows[i]["IDSuperset"]);
                s.nErrCK = SELTEFENConvert.TointNullable(t.Rows[i]["nErrCK"]);
                s.nErrTout = SELTEFENConvert.TointNullable(t.Rows[i]["nErrTout"]);
                s.tBendTx = SELTEFENConvert.TointNullable(t.Rows[i]["tBendTx"]);
                s.tBGlb = SELTEFENConvert.TointNullable(t.Rows[i]["tBGlb"]);
                s.tBHd = SELTEFENConvert.TointNullable(t.Rows[i]["tBHd"]);
                s.tiB = SELTEFENConvert.TointNullable(t.Rows[i]["tiB"]);
                s.tUendTx = SELTEFENConvert.TointNullable(t.Rows[i]["tUendTx"]);
                s.tUGlb = SELTEFENConvert.TointNullable(t.Rows[i]["tUGlb"]);
                s.tUHd = SELTEFENConvert.TointNullable(t.Rows[i]["tUHd"]);


                if (CreateObjectCollection)
                {
                    // Both member lists are created only when a first match appears, so a superset
                    // with no firmwares or links keeps Firmwares or FirmwaresMessages null.
                    foreach (Firmware f in GetAllFirmwares(false, string.Empty).Where(x => x.IDSuperset == s.IDSuperset))
                    {
                        if (s.Firmwares == null)
                        {
                            s.Firmwares = new List<Firmware>();
                        }
                        s.Firmwares.Add(f);
                    }
                    foreach (FirmwareMessage f in GetAllFirmwareMessages(false).Where(x => x.IDSuperset == s.IDSuperset))
                    {
                        if (s.FirmwaresMessages == null)
                        {
                            s.FirmwaresMessages = new List<FirmwareMessage>();
                        }
                        s.FirmwaresMessages.Add(f);
                    }
                }

                list.Add(s);
            }


            return list.AsQueryable();
        }

        public virtual Boolean AddNewSuperset(Superset s)
        {
            return false;
        }

        public virtual Boolean UpdateSuperset(Superset s)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateSuperset(Superset s)
        {
            return false;
        }

        #endregion

        #region Message

        public virtual IQueryable<Message> GetAllMessages()
        {
            return GetAllMessages(true, string.Empty);
        }

        /// <summary>
        /// Builds Message objects, optionally for a single CodMessage with a stop after the first
        /// match. With the flag true, it attaches the read and write commands, the superset, the
        /// parameter links, the firmware links and the arguments. One hydrated message therefore
        /// costs several full table rebuilds.
        /// </summary>
        private IQueryable<Message> GetAllMessages(Boolean CreateObjectCollection, String codMessage)
        {
            List<Message> list = new List<Message>();
            DataTable t = DB.Tables["Messages"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (codMessage == string.Empty || t.Rows[i]["CodMessage"].ToString() == codMessage)
                {
                    #region "Message"
                    Message m = new Message();
                    m.CodCommandRead = t.Rows[i]["CodCommandRead"].ToString();
                    m.CodCommandWrite = t.Rows[i]["CodCommandWrite"].ToString();
                    m.CodMessage = t.Rows[i]["CodMessage"].ToString();
                    m.Description = string.Empty;
                    m.IDSuperset = SELTEFENConvert.TointNullable(t.Rows[i]["IDSuperset"]);
                    m.Interval = SELTEFENConvert.TointNullable(t.Rows[i]["Interval"]);
                    m.RepeatRate = SELTEFENConvert.ToInt32(t.Rows[i]["RepeatRate"]);
                    m.DefaultBlockName = t.Rows[i]["DefaultBlockName"].ToString();
                    m.LoopType = SELTEFENConvert.ToInt32(t.Rows[i]["LoopType"]);

                    if (CreateObjectCollection)
                    {
                        // Each command lookup rebuilds the whole command list. An empty or unknown
                        // command code leaves CommandRead or CommandWrite null.
                        m.CommandRead = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandRead);
                        m.CommandWrite = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandWrite);
                        m.Superset = GetAllSupersets(false).FirstOrDefault(x => x.IDSuperset == m.IDSuperset);

                        // MessageParameters collects this message's links in table order, without
                        // their Parameter since the flag is false. It stays null when the message
                        // has no links.
                        foreach (MessageParameter mp in GetAllMessageParameters(false, m.CodMessage).Where(x => x.CodMessage == m.CodMessage))
                        {
                            if (m.MessageParameters == null)
                            {
                                m.MessageParameters = new List<MessageParameter>();
                            }
                            m.MessageParameters.Add(mp);
                        }

                        // FirmwaresMessages is filled from every firmware link that names this
                        // message, scanning the complete link list. It stays null when there are
                        // none.
                        foreach (FirmwareMessage mp in GetAllFirmwareMessages(false).Where(x => x.CodMessage == m.CodMessage))
                        {
                            if (m.FirmwaresMessages == null)
                            {
                                m.FirmwaresMessages = new List<FirmwareMessage>();
                            }
                            m.FirmwaresMessages.Add(mp);
                        }

                        // Arguments are fetched with the flag true, so each MessageArgument gets
                        // its Message and Argument. That inner Message is built with the flag
                        // false, which stops the recursion after one level.
                        foreach (MessageArgument ma in GetAllMessageArguments(true, m.CodMessage))
                        {
                            if (m.MessageArguments == null)
                            {
                                m.MessageArguments = new List<MessageArgument>();
                            }
                            m.MessageArguments.Add(ma);
                        }

                    }

                    list.Add(m);
                    if (codMessage != string.Empty)
                    {
                        break;
                    }
                    #endregion
                }
            }

            return list.AsQueryable();
        }

        /// <summary>
        /// Returns the fully hydrated message with code id. First throws InvalidOperationException
        /// when no row has that code, so callers must pass a code that exists.
        /// </summary>
        public virtual Message GetMessageByID(string id)
        {
            return GetAllMessages(true, id).First();
        }

        public virtual Boolean AddNewMessage(Message m)
        {
            return false;
        }

        public virtual Boolean UpdateMessage(Message m)
        {

            return false;
        }

        public virtual Boolean AddOrUpdateMessage(Message m)
        {
            return false;
        }

        #endregion

        #region Enum ParameterType


        /// <summary>
        /// Copies the id and the three description columns of each EnumParameterTypes row into a
        /// list, in table order.
        /// </summary>
        public virtual List<EnumParameterType> GetAllEnumParameterTypes()
        {
            List<EnumParameterType> list = new List<EnumParameterType>();
            DataTable t = DB.Tables["EnumParameterTypes"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                EnumParameterType ept = new EnumParameterType()
                {
                    EnumDescription1 = t.Rows[i]["EnumDescription1"].ToString(),
                    EnumDescription2 = t.Rows[i]["EnumDescription2"].ToString(),
                    EnumDescription3 = t.Rows[i]["EnumDescription3"].ToString(),
                    IDEnumParaType = SELTEFENConvert.ToInt32(t.Rows[i]["IDEnumParaType"])
                };

                list.Add(ept);
            }

            return list.AsQueryable().ToList();
        }

        #endregion

        #region Dictionar

        /// <summary>
        /// AlsoIncluded is not consulted, so both overloads return the same rows.
        /// </summary>
        public virtual IQueryable<Dictionar> GetAllDictionars(Boolean AlsoIncluded)
        {
            return GetAllDictionars();
        }

        /// <summary>
        /// Builds one Dictionar per row. DistributionsCodList is carried as the stored text, and
        /// LanguageCodePage is converted to an int.
        /// </summary>
        public virtual IQueryable<Dictionar> GetAllDictionars()
        {
            List<Dictionar> list = new List<Dictionar>();
            DataTable t = DB.Tables["Dictionars"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                Dictionar fm = new Dictionar();
                fm.CodDictionar = t.Rows[i]["CodDictionar"].ToString();
                fm.Description = t.Rows[i]["Description"].ToString();
                fm.Name = t.Rows[i]["Name"].ToString();
                fm.ImgName = SELTEFENConvert.ToString(t.Rows[i]["ImgName"]);
                fm.LanguageIsoCode = SELTEFENConvert.ToString(t.Rows[i]["LanguageIsoCode"]);
                fm.LanguageCodePage = SELTEFENConvert.ToInt32(t.Rows[i]["LanguageCodePage"]);
                fm.DistributionsCodList = SELTEFENConvert.ToString(t.Rows[i]["DistributionsCodList"]);

                list.Add(fm);
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewDictionar(Dictionar d)
        {
            DataRow r = DB.Tables["Dictionars"].NewRow();
            DB.Tables["Dictionars"].Rows.Add(r);

            DB.Tables["Dictionars"].Rows[DB.Tables["Dictionars"].Rows.Count - 1]["CodDictionar"] = d.CodDictionar;
            DB.Tables["Dictionars"].Rows[DB.Tables["Dictionars"].Rows.Count - 1]["Description"] = d.Description;
            DB.Tables["Dictionars"].Rows[DB.Tables["Dictionars"].Rows.Count - 1]["Name"] = d.Name;

            return false;
        }

        public virtual Boolean UpdateDictionar(Dictionar d)
        {

            return false;
        }

        public virtual Boolean AddOrUpdateDictionar(Dictionar d)
        {
            return false;
        }

        #endregion

        #region Translation

        public virtual IQueryable<Translation> GetAllTranslations()
        {
            return GetAllTranslations(string.Empty);
        }

        /// <summary>
        /// An empty codDictionar returns every translation in table order. Any other value, null
        /// included, filters through the table's shared DefaultView and reads the copy made by
        /// ToTable. A null code becomes an empty literal and so selects rows whose CodDictionar is
        /// empty.
        /// </summary>
        public virtual IQueryable<Translation> GetAllTranslations(String codDictionar)
        {
            List<Translation> list = new List<Translation>();
            DataTable t = DB.Tables["Translations"];
            if (codDictionar != string.Empty)
            {
                DataView dv = t.DefaultView;
                // Quotes are doubled to keep the value inside the filter's string literal. For
                // example, O'x becomes CodDictionar='O''x'.
                dv.RowFilter = "CodDictionar='" + (codDictionar ?? string.Empty).Replace("'", "''") + "'";
                t = dv.ToTable();
            }
            for (int i = 0; i < t.Rows.Count; i++)
            {
                Translation fm = new Translation();
                fm.CodTranslation = t.Rows[i]["CodTranslation"].ToString();
                fm.CodDictionar = t.Rows[i]["CodDictionar"].ToString();
                fm.Text = t.Rows[i]["Text"].ToString();

                list.Add(fm);
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewTranslation(Translation t)
        {
            DataRow r = DB.Tables["Translations"].NewRow();
            DB.Tables["Translations"].Rows.Add(r);

            DB.Tables["Translations"].Rows[DB.Tables["Translations"].Rows.Count - 1]["CodDictionar"] = t.CodDictionar;
            DB.Tables["Translations"].Rows[DB.Tables["Translations"].Rows.Count - 1]["CodTranslation"] = t.CodTranslation;
            DB.Tables["Translations"].Rows[DB.Tables["Translations"].Rows.Count - 1]["Text"] = t.Text;

            return false;
        }

        public virtual Boolean UpdateTranslation(Translation t)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateTranslation(Translation t)
        {

            return false;
        }

        public virtual Boolean DeleteTranslation(Translation t)
        {

            return false;
        }

        #endregion

        #region UserDictionar

        public virtual IQueryable<UserDictionar> GetAllUserDictionars()
        {
            return new List<UserDictionar>().AsQueryable();
        }

        public virtual Dictionar GetDictionarByID(string id)
        {
            return new Dictionar();
        }

        public virtual Boolean AddNewUserDictionar(UserDictionar u)
        {
            return false;
        }

        public virtual Boolean DeleteUserDictionar(UserDictionar u)
        {
            return false;
        }

        #endregion

        #region Distribution
        public virtual IQueryable<Distribution> GetAllDistributions(Boolean AlsoIncluded)
        {
            return GetAllDistributions();
        }

        /// <summary>
        /// Builds one Distribution per row. It decodes binary fields from base64, reads optional
        /// columns only when the schema has them, then adds unlock codes and the temperature
        /// sensors listed for that distribution. For every distribution, the unlock-code table is
        /// rebuilt twice and the TemperatureSensors table once per listed sensor.
        /// </summary>
        public virtual IQueryable<Distribution> GetAllDistributions()
        {
            List<Distribution> list = new List<Distribution>();
            DataTable t = DB.Tables["Distributions"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                Distribution fm = new Distribution();
                fm.CodDistribution = t.Rows[i]["CodDistribution"].ToString();
                fm.Description = t.Rows[i]["Description"].ToString();
                fm.Name = t.Rows[i]["Name"].ToString();
                // Convert.FromBase64String turns the stored text into bytes. A DBNull or empty
                // cell becomes an empty string and so an empty array. Text that is not valid
                // base64 throws FormatException and aborts the whole call.
                fm.Logo = Convert.FromBase64String(t.Rows[i]["Logo"].ToString());
                fm.CodTuneConfigGPL = SELTEFENConvert.ToString(t.Rows[i]["CodTuneConfigGPL"]);
                fm.CodTuneConfigCNG = SELTEFENConvert.ToString(t.Rows[i]["CodTuneConfigCNG"]);
                fm.ThemeName = SELTEFENConvert.ToString(t.Rows[i]["ThemeName"]);

                // Both unlock-code fields start empty. They change further down only when a
                // matching DistributionUnlockCodes row exists.
                fm.UnlockCodesSuperExpert = string.Empty;
                fm.UnlockCodesExpert = string.Empty;

                fm.URLReleaseList = SELTEFENConvert.ToString(t.Rows[i]["URLReleaseList"]);
                fm.MasterPassword = SELTEFENConvert.ToString(t.Rows[i]["MasterPassword"]);
                fm.HKSerial = SELTEFENConvert.ToString(t.Rows[i]["HKSerial"]);
                fm.HKTables = SELTEFENConvert.ToString(t.Rows[i]["HKTables"]);
                fm.BrandName = SELTEFENConvert.ToString(t.Rows[i]["BrandName"]);
                fm.FolderData = SELTEFENConvert.ToString(t.Rows[i]["FolderData"]);
                fm.BTKeyCode = SELTEFENConvert.ToString(t.Rows[i]["BTKeyCode"]);
                fm.OnlyOffline = SELTEFENConvert.ToBoolean(t.Rows[i]["OnlyOffline"]);
                fm.ShowDemoSelection = SELTEFENConvert.ToBoolean(t.Rows[i]["ShowDemoSelection"]);
                fm.ShowUpcaseDictionary = SELTEFENConvert.ToBoolean(t.Rows[i]["ShowUpcaseDictionary"]);
                fm.NoPasswordLevel = SELTEFENConvert.ToBoolean(t.Rows[i]["NoPasswordLevel"]);
                fm.SuperExpertPerm = SELTEFENConvert.ToBoolean(t.Rows[i]["SuperExpertPerm"]);
                fm.AllowLineResetWithBrandNewEcu = SELTEFENConvert.ToBoolean(t.Rows[i]["AllowLineResetWithBrandNewEcu"]);
                fm.CockpitPosition = SELTEFENConvert.ToInt32(t.Rows[i]["CockpitPosition"]);

                // OfflineHardwareId, like the other Contains checks below, is read only when the
                // loaded schema declares that column. Otherwise the property keeps its default
                // value.
                if (t.Columns.Contains("OfflineHardwareId"))
                {
                    fm.OfflineHardwareId = SELTEFENConvert.ToInt32(t.Rows[i]["OfflineHardwareId"]);
                }

                fm.AllowResetSensPressSelection = SELTEFENConvert.ToBoolean(t.Rows[i]["AllowResetSensPressSelection"]);
                fm.EnableEmail = SELTEFENConvert.ToBoolean(t.Rows[i]["EnableEmail"]);
                fm.EnableExpireWarning = SELTEFENConvert.ToBoolean(t.Rows[i]["EnableExpireWarning"]);
                fm.ExpireDate = SELTEFENConvert.ToDateTime(t.Rows[i]["ExpireDate"]);
                fm.EnableLicense = SELTEFENConvert.ToBoolean(t.Rows[i]["EnableLicense"]);
                // The license key and IV are base64 text decoded to bytes. They behave like Logo:
                // an empty cell gives an empty array and invalid text throws FormatException.
                fm.LicenseKeyBase = Convert.FromBase64String(t.Rows[i]["LicenseKeyBase"].ToString());
                fm.LicenseIvBase = Convert.FromBase64String(t.Rows[i]["LicenseIvBase"].ToString());

                // EnableSentry and EnableSwitchSelection, like the fields in the newfields region,
                // are optional columns read only when present.
                if (t.Columns.Contains("EnableSentry"))
                {
                    fm.EnableSentry = SELTEFENConvert.ToBoolean(t.Rows[i]["EnableSentry"]);
                }

                if (t.Columns.Contains("EnableSwitchSelection"))
                {
                    fm.EnableSwitchSelection = SELTEFENConvert.ToBoolean(t.Rows[i]["EnableSwitchSelection"]);
                }

                #region newfields
                if (t.Columns.Contains("HasAllMaskings"))
                {
                    fm.HasAllMaskings = SELTEFENConvert.ToBoolean(t.Rows[i]["HasAllMaskings"]);
                }

                if (t.Columns.Contains("HasLicenselessLevel"))
                {
                    fm.HasLicenselessLevel = SELTEFENConvert.ToBoolean(t.Rows[i]["HasLicenselessLevel"]);
                }

                if (t.Columns.Contains("ECUConnectNoCheck"))
                {
                    fm.ECUConnectNoCheck = SELTEFENConvert.ToBoolean(t.Rows[i]["ECUConnectNoCheck"]);
                }
                #endregion

                // Super-expert codes come from the first row for this distribution that has
                // non-null UnlockCodes and level 30. GetAllDistributionUnlockCodes already reports
                // a stored level 0 as 30.
                DistributionUnlockCode dc = GetAllDistributionUnlockCodes().FirstOrDefault(x => x.CodDistribution == fm.CodDistribution && x.UnlockCodes != null && (x.UnlockLevel == 30 || x.UnlockLevel == 0));
                if (dc != null)
                {
                    fm.UnlockCodesSuperExpert = SELTEFENConvert.ToString(dc.UnlockCodes);
                }

                // Expert codes come from the first such row with level 20. Example: rows (D1,
                // stored level 0, A) and (D1, 20, B) give UnlockCodesSuperExpert A and
                // UnlockCodesExpert B.
                dc = GetAllDistributionUnlockCodes().FirstOrDefault(x => x.CodDistribution == fm.CodDistribution && x.UnlockCodes != null && x.UnlockLevel == 20);
                if (dc != null)
                {
                    fm.UnlockCodesExpert = SELTEFENConvert.ToString(dc.UnlockCodes);
                }

                // Both sensor lists are always created, so a distribution with no listed sensors
                // gets empty lists, never null.
                fm.GasTemperatureSensors = new List<TemperatureSensor>();
                fm.WaterTemperatureSensors = new List<TemperatureSensor>();

                #region temperature sensors
                DataTable dtS = DB.Tables["GasTemperatureSensors"];
                if (dtS != null)
                {
                    for (int insInd = 0; insInd < dtS.Rows.Count; insInd++)
                    {
                        // DistributionsCodList holds codes wrapped in # markers, so searching for
                        // #code# matches whole codes only. Example: the list #D1#D12# contains
                        // #D12# for D12, but for D2 the text #D2# is absent, so D2 is not matched.
                        if (dtS.Rows[insInd]["DistributionsCodList"].ToString().Contains("#" + fm.CodDistribution + "#"))
                        {
                            // Sensor details come from the TemperatureSensors table by CodSensor
                            // and are copied into a new GasTemperatureSensor. The gas table row
                            // itself supplies only the code and the distribution list.
                            TemperatureSensor ts = GetAllTemperatureSensors().FirstOrDefault(x => x.CodSensor == dtS.Rows[insInd]["CodSensor"].ToString());
                            GasTemperatureSensor gts = new GasTemperatureSensor()
                            {
                                CodSensor = ts.CodSensor,
                                Name = ts.Name,
                                Reference = ts.Reference,
                            };
                            fm.GasTemperatureSensors.Add(gts);
                        }
                    }
                }

                dtS = DB.Tables["WaterTemperatureSensors"];
                if (dtS != null)
                {
                    for (int insInd = 0; insInd < dtS.Rows.Count; insInd++)
                    {
                        // Water sensors use the same #-delimited membership test and
                        // TemperatureSensors lookup as gas sensors, and each match is copied into
                        // a WaterTemperatureSensor.
                        if (dtS.Rows[insInd]["DistributionsCodList"].ToString().Contains("#" + fm.CodDistribution + "#"))
                        {
                            TemperatureSensor ts = GetAllTemperatureSensors().FirstOrDefault(x => x.CodSensor == dtS.Rows[insInd]["CodSensor"].ToString());
                            WaterTemperatureSensor wts = new WaterTemperatureSensor()
                            {
                                CodSensor = ts.CodSensor,
                                Name = ts.Name,
                                Reference = ts.Reference,
                            };
                            fm.WaterTemperatureSensors.Add(wts);
                        }
                    }
                }
                #endregion

                list.Add(fm);
            }

            return list.AsQueryable();
        }

        public virtual Distribution GetDistributionByID(string id)
        {
            return GetAllDistributions().First();
        }

        public virtual Boolean AddNewDistribution(Distribution d)
        {

            return false;
        }

        public virtual Boolean UpdateDistribution(Distribution d)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateDistribution(Distribution d)
        {

            return false;
        }


        #endregion

        #region ParameterValue
        public virtual IQueryable<ParameterValue> GetAllParameterValues()
        {
            return GetAllParameterValues(string.Empty);
        }

        /// <summary>
        /// An empty codDistribution returns every row. Otherwise a row is kept when its
        /// CodDistribution equals the argument or equals AdministratorEnum.Distribution, so rows
        /// stored under that shared code reach every distribution.
        /// </summary>
        public virtual IQueryable<ParameterValue> GetAllParameterValues(String codDistribution)
        {
            List<ParameterValue> list = new List<ParameterValue>();
            DataTable t = DB.Tables["ParameterValues"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                // Example: with rows for D1, D2 and the administrator code, asking for D1 returns
                // the D1 rows and the administrator rows, in table order, and skips D2.
                if (codDistribution == string.Empty || t.Rows[i]["CodDistribution"].ToString() == codDistribution || t.Rows[i]["CodDistribution"].ToString() == AdministratorEnum.Distribution)
                {
                    ParameterValue fm = new ParameterValue();
                    fm.CodParameter = t.Rows[i]["CodParameter"].ToString();
                    fm.CodDistribution = t.Rows[i]["CodDistribution"].ToString();
                    fm.CodTranslation = t.Rows[i]["CodTranslation"].ToString();
                    fm.SortOrder = SELTEFENConvert.ToInt32(t.Rows[i]["SortOrder"]);
                    fm.Value = t.Rows[i]["Value"].ToString();
                    fm.UserLevel = SELTEFENConvert.ToInt32(t.Rows[i]["UserLevel"]);
                    fm.ParameterName = t.Rows[i]["ParameterName"].ToString();
                    list.Add(fm);
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean DeleteParameterValue(ParameterValue pv)
        {
            return false;
        }

        public virtual Boolean AddNewParameterValue(ParameterValue pv)
        {
            return false;
        }

        public virtual Boolean UpdateParameterValue(ParameterValue pv)
        {
            return false;
        }
        #endregion

        #region Measures
        /// <summary>
        /// Builds one Measure per row of Measures, in table order.
        /// </summary>
        public virtual IQueryable<Measure> GetAllMeasures()
        {

            List<Measure> list = new List<Measure>();
            DataTable t = DB.Tables["Measures"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                Measure fm = new Measure();
                fm.CodMeasure = t.Rows[i]["CodMeasure"].ToString();
                fm.Name = t.Rows[i]["Name"].ToString();
                fm.Conversion = SELTEFENConvert.ToDoubleFromConfig(t.Rows[i]["Conversion"]);
                fm.Format = t.Rows[i]["Format"].ToString();
                fm.CodTranslation = t.Rows[i]["CodTranslation"].ToString();

                list.Add(fm);
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewMeasure(Measure m)
        {
            return false;
        }

        public virtual Boolean UpdateMeasure(Measure m)
        {

            return false;
        }

        public virtual Boolean AddOrUpdateMeasure(Measure m)
        {
            return false;
        }
        #endregion

        #region ParameterDistributionMeasure
        /// <summary>
        /// Copies only the CodParameter and CodMeasure pair from each row. No distribution column
        /// is read, and the rows are returned in table order.
        /// </summary>
        public virtual IQueryable<ParameterDistributionMeasure> GetAllParameterDistributionMeasures()
        {

            List<ParameterDistributionMeasure> list = new List<ParameterDistributionMeasure>();
            DataTable t = DB.Tables["ParameterDistributionMeasures"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                ParameterDistributionMeasure fm = new ParameterDistributionMeasure();
                fm.CodParameter = t.Rows[i]["CodParameter"].ToString();
                fm.CodMeasure = t.Rows[i]["CodMeasure"].ToString();

                list.Add(fm);
            }

            return list.AsQueryable();
        }

        public virtual Boolean DeleteParameterDistributionMeasure(ParameterDistributionMeasure pd)
        {

            return false;
        }

        public virtual Boolean AddNewParameterDistributionMeasure(ParameterDistributionMeasure pd)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateParameterDistributionMeasure(ParameterDistributionMeasure pd)
        {
            return false;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Only CodFunction is read from each Functions row. The other Function properties keep
        /// their defaults.
        /// </summary>
        public virtual IQueryable<Function> GetAllFunctions()
        {
            List<Function> list = new List<Function>();
            DataTable t = DB.Tables["Functions"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                Function fm = new Function();
                fm.CodFunction = t.Rows[i]["CodFunction"].ToString();

                list.Add(fm);
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewFunction(Function f)
        {
            return false;
        }

        public virtual Boolean UpdateFunction(Function f)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateFunction(Function f)
        {
            return false;
        }
        #endregion

        #region Visualizations
        public virtual IQueryable<Visualization> GetAllVisualizations()
        {
            return new List<Visualization>().AsQueryable();
        }

        public virtual Boolean AddNewVisualization(Visualization v)
        {
            return false;
        }

        public virtual Boolean UpdateVisualization(Visualization v)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateVisualization(Visualization v)
        {
            return false;
        }
        #endregion

        #region DistributionFunction
        public virtual IQueryable<DistributionFunction> GetAllDistributionFunctions()
        {
            return GetAllDistributionFunctions(string.Empty);
        }

        /// <summary>
        /// Uses the same filter as GetAllParameterValues: an empty code returns all rows, otherwise
        /// the rows for that distribution plus those stored under AdministratorEnum.Distribution.
        /// </summary>
        public virtual IQueryable<DistributionFunction> GetAllDistributionFunctions(String codDistribution)
        {

            List<DistributionFunction> list = new List<DistributionFunction>();
            DataTable t = DB.Tables["DistributionFunctions"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (codDistribution == string.Empty || codDistribution == t.Rows[i]["CodDistribution"].ToString() || t.Rows[i]["CodDistribution"].ToString() == AdministratorEnum.Distribution)
                {
                    DistributionFunction fm = new DistributionFunction();
                    fm.CodFirmware = t.Rows[i]["CodFirmware"].ToString();
                    fm.CodFunction = t.Rows[i]["CodFunction"].ToString();
                    fm.CodVisualization = t.Rows[i]["CodVisualization"].ToString();
                    fm.CodDistribution = t.Rows[i]["CodDistribution"].ToString();
                    list.Add(fm);
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean DeleteDistributionFunction(DistributionFunction df)
        {
            return false;
        }

        public virtual Boolean AddNewDistributionFunction(DistributionFunction df)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateDistributionFunction(DistributionFunction df)
        {
            return false;
        }
        #endregion

        #region Masking
        /// <summary>
        /// Builds one Masking per row of Maskings and attaches its Hardware. A missing table gives
        /// an empty result.
        /// </summary>
        public virtual IQueryable<Masking> GetAllMasking()
        {
            List<Masking> list = new List<Masking>();
            DataTable t = DB.Tables["Maskings"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    Masking ma = new Masking()
                    {
                        Name = row["Name"].ToString(),
                        TextCode = row["TextCode"].ToString(),
                        DistributionsCodList = SELTEFENConvert.ToString(row["DistributionsCodList"]),
                        HardwareId = SELTEFENConvert.ToInt32(row["HardwareId"]),
                        NameToUI = SELTEFENConvert.ToString(row["NameToUI"]),


                    };
                    // GetAllHardwares() is the hydrated overload. Every masking row therefore
                    // rebuilds all hardwares with their firmware lists before picking the one with
                    // the same HardwareId. Hardware is null when none matches.
                    ma.Hardware = GetAllHardwares().FirstOrDefault(x => x.HardwareId == ma.HardwareId);
                    list.Add(ma);
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewMasking(Masking m)
        {
            return false;
        }

        public virtual Boolean UpdateMasking(Masking m)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateMasking(Masking m)
        {
            return false;
        }

        /// <summary>
        /// Looks a masking up by TextCode and returns null when no row has it. Each call rebuilds
        /// the full masking list.
        /// </summary>
        public virtual Masking GetMaskingByID(string id)
        {
            return GetAllMasking().FirstOrDefault(x => x.TextCode == id);
        }
        #endregion

        #region Injectors
        public virtual IQueryable<Injector> GetAllInjectors()
        {
            return GetAllInjectors(true, string.Empty, string.Empty);
        }

        /// <summary>
        /// Returns the injectors whose CodDistribution equals the argument exactly. An empty
        /// argument returns all injectors, just like GetAllInjectors.
        /// </summary>
        public virtual IQueryable<Injector> GetAllInjectorsByDistribution(string codDistribution)
        {
            return GetAllInjectors(true, string.Empty, codDistribution);
        }


        /// <summary>
        /// Two independent filters apply: CodInjector and codDistribution, where empty means any
        /// value. With a non-empty CodInjector, the scan stops at the first row passing both, so at
        /// most one injector is returned. A missing table gives an empty result.
        /// </summary>
        private IQueryable<Injector> GetAllInjectors(Boolean CreateObjectCollection, String CodInjector, string codDistribution)
        {
            List<Injector> list = new List<Injector>();
            DataTable t = DB.Tables["Injectors"];
            if (t != null)
            {
                for (int i = 0; i < t.Rows.Count; i++)
                {
                    if (CodInjector == string.Empty || t.Rows[i]["CodInjector"].ToString() == CodInjector)
                    {
                        if (codDistribution == string.Empty || codDistribution == t.Rows[i]["CodDistribution"].ToString())
                        {
                            Injector k = new Injector()
                            {
                                CodInjector = t.Rows[i]["CodInjector"].ToString(),
                                Name = t.Rows[i]["Name"].ToString(),
                                DownTime = SELTEFENConvert.ToInt32(t.Rows[i]["DownTime"]),
                                FuelType = SELTEFENConvert.ToInt32(t.Rows[i]["FuelType"]),
                                MaximumCalibrationTime = SELTEFENConvert.ToInt32(t.Rows[i]["MaximumCalibrationTime"]),
                                MinimumCalibrationTime = SELTEFENConvert.ToInt32(t.Rows[i]["MinimumCalibrationTime"]),
                                MinimumOpenTime = SELTEFENConvert.ToInt32(t.Rows[i]["MinimumOpenTime"]),
                                PWM_Off = SELTEFENConvert.ToInt32(t.Rows[i]["PWM_Off"]),
                                PWM_On = SELTEFENConvert.ToInt32(t.Rows[i]["PWM_On"]),
                                StartCalibrationTime = SELTEFENConvert.ToInt32(t.Rows[i]["StartCalibrationTime"]),
                                StartCalibrationTimeLPG = SELTEFENConvert.ToInt32(t.Rows[i]["StartCalibrationTimeLPG"]),
                                TimePeak = SELTEFENConvert.ToInt32(t.Rows[i]["TimePeak"]),
                                SortOrder = SELTEFENConvert.ToInt32(t.Rows[i]["SortOrder"]),
                                CodInjectorAlter = SELTEFENConvert.ToInt32(t.Rows[i]["CodInjectorAlter"]),
                                CodDistribution = SELTEFENConvert.ToString(t.Rows[i]["CodDistribution"]),
                                V10 = SELTEFENConvert.ToInt32(t.Rows[i]["V10"]),
                                V16 = SELTEFENConvert.ToInt32(t.Rows[i]["V16"]),
                                B1 = SELTEFENConvert.ToInt32(t.Rows[i]["B1"]),
                                B3 = SELTEFENConvert.ToInt32(t.Rows[i]["B3"])
                            };
                            list.Add(k);
                            if (CodInjector != string.Empty)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // The result is ordered by SortOrder ascending, then by Name, so the order does not
            // depend on table order. Injectors with equal SortOrder are ordered by their names.
            return list.AsQueryable().OrderBy(x => x.SortOrder).ThenBy(x => x.Name);
        }

        /// <summary>
        /// Returns the first injector with this code from any distribution, or a new empty Injector
        /// when none exists, so a miss is never null.
        /// </summary>
        public virtual Injector GetInjectorByCode(string Code)
        {
            Injector k = new Injector();

            List<Injector> l = GetAllInjectors(false, Code, string.Empty).ToList();
            if (l.Count > 0)
            {
                k = l[0];
            }

            return k;
        }


        public virtual Boolean AddNewInjector(Injector inj)
        {
            return false;
        }

        public virtual Boolean UpdateInjector(Injector inj)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateInjector(Injector inj)
        {
            return false;
        }
        #endregion

        #region Kits
        public virtual IQueryable<Kit> GetAllKits()
        {
            return GetAllKits(string.Empty);
        }

        /// <summary>
        /// An empty CodKit returns all kits, otherwise only the first kit with that code. A missing
        /// table gives an empty result.
        /// </summary>
        private IQueryable<Kit> GetAllKits(String CodKit)
        {
            List<Kit> list = new List<Kit>();
            DataTable t = DB.Tables["Kits"];
            if (t != null)
            {
                for (int i = 0; i < t.Rows.Count; i++)
                {
                    if (CodKit == string.Empty || t.Rows[i]["CodKit"].ToString() == CodKit)
                    {
                        Kit k = new Kit()
                        {
                            CodKit = t.Rows[i]["CodKit"].ToString(),
                            Name = t.Rows[i]["Name"].ToString(),
                            Description = t.Rows[i]["Description"].ToString(),
                            ConfigEcu = SELTEFENConvert.ToInt32(t.Rows[i]["ConfigEcu"]),
                            DistributionsCodList = SELTEFENConvert.ToString(t.Rows[i]["DistributionsCodList"]),
                            IsDefaultOffline = SELTEFENConvert.ToBoolean(t.Rows[i]["IsDefaultOffline"])
                        };

                        list.Add(k);
                        if (CodKit != string.Empty)
                        {
                            break;
                        }
                    }
                }
            }

            // Kits are sorted by CodKit as text, not as numbers. For example, 10 sorts before 9.
            return list.AsQueryable().OrderBy(x => x.CodKit);
        }

        /// <summary>
        /// Falls back to a new Kit when the code is unknown, so callers always receive an object,
        /// never null.
        /// </summary>
        public virtual Kit GetKitByCode(string Code)
        {
            Kit k = GetAllKits(Code).FirstOrDefault();
            if (k == null)
            {
                k = new Kit();
            }
            return k;
        }


        public virtual Boolean AddNewKit(Kit k)
        {
            return false;
        }

        public virtual Boolean UpdateKit(Kit k)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateKit(Kit k)
        {
            return false;
        }
        #endregion

        #region PressureSensors
        public virtual IQueryable<PressureSensor> GetAllPressureSensors()
        {
            return GetAllPressureSensors(string.Empty);
        }

        /// <summary>
        /// Filters by CodPressureSensor, with a stop at the first match when a code is given. A
        /// missing table gives an empty result, and the list is sorted by Name.
        /// </summary>
        private IQueryable<PressureSensor> GetAllPressureSensors(String CodPressureSensor)
        {
            List<PressureSensor> list = new List<PressureSensor>();
            DataTable t = DB.Tables["PressureSensors"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    if (CodPressureSensor == string.Empty || row["CodPressureSensor"].ToString() == CodPressureSensor)
                    {
                        PressureSensor p = new PressureSensor()
                        {
                            CodPressureSensor = row["CodPressureSensor"].ToString(),
                            Name = row["Name"].ToString(),
                            LIM_MAP_HIG = SELTEFENConvert.ToInt32(row["LIM_MAP_HIG"]),
                            LIM_MAP_LOW = SELTEFENConvert.ToInt32(row["LIM_MAP_LOW"]),
                            LIM_PRESS_HIG = SELTEFENConvert.ToInt32(row["LIM_PRESS_HIG"]),
                            LIM_PRESS_LOW = SELTEFENConvert.ToInt32(row["LIM_PRESS_LOW"]),
                            MAP = SELTEFENConvert.ToInt32(row["MAP"]),
                            MAP_M = SELTEFENConvert.ToInt32(row["MAP_M"]),
                            MAP_Q = SELTEFENConvert.ToInt32(row["MAP_Q"]),
                            PRESS = SELTEFENConvert.ToInt32(row["PRESS"]),
                            PRESS_M = SELTEFENConvert.ToInt32(row["PRESS_M"]),
                            PRESS_Q = SELTEFENConvert.ToInt32(row["PRESS_Q"]),
                            UserLevelMin = SELTEFENConvert.ToInt32(row["UserLevelMin"]),
                            DistributionsCodList = SELTEFENConvert.ToString(row["DistributionsCodList"]),
                            IntegratedGasTemperatureSensorId = SELTEFENConvert.ToString(row["IntegratedGasTemperatureSensorId"]),
                        };
                        // The integrated gas temperature sensor is resolved through the full
                        // TemperatureSensors list for each pressure sensor. An empty or unknown
                        // IntegratedGasTemperatureSensorId leaves it null.
                        p.IntegratedGasTemperatureSensor = GetAllTemperatureSensors().FirstOrDefault(x => x.CodSensor == p.IntegratedGasTemperatureSensorId);
                        list.Add(p);
                        if (CodPressureSensor != string.Empty)
                        {
                            break;
                        }
                    }
                }
            }

            return list.AsQueryable().OrderBy(x => x.Name);
        }

        /// <summary>
        /// Returns the first pressure sensor with this code, or a new empty PressureSensor when
        /// there is none.
        /// </summary>
        public virtual PressureSensor GetPressureSensorByCode(string Code)
        {
            PressureSensor k = new PressureSensor();

            List<PressureSensor> l = GetAllPressureSensors(Code).ToList();
            if (l.Count > 0)
            {
                k = l[0];
            }

            return k;
        }


        public virtual Boolean AddNewPressureSensor(PressureSensor k)
        {
            return false;
        }

        public virtual Boolean UpdatePressureSensor(PressureSensor k)
        {
            return false;
        }

        public virtual Boolean AddOrUpdatePressureSensor(PressureSensor k)
        {
            return false;
        }
        #endregion

        #region GasLevelSensor
        public virtual IQueryable<GasLevelSensor> GetAllGasLevelSensors()
        {
            return GetAllGasLevelSensors(string.Empty);
        }

        /// <summary>
        /// Filters by CodSensor, with a stop at the first match when a code is given, and sorts by
        /// Name. The six level thresholds, the delay and the direction flags are copied as stored.
        /// </summary>
        private IQueryable<GasLevelSensor> GetAllGasLevelSensors(String CodSensor)
        {
            List<GasLevelSensor> list = new List<GasLevelSensor>();
            DataTable t = DB.Tables["GasLevelSensors"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    if (CodSensor == string.Empty || row["CodSensor"].ToString() == CodSensor)
                    {
                        GasLevelSensor p = new GasLevelSensor()
                        {
                            CodSensor = row["CodSensor"].ToString(),
                            Name = row["Name"].ToString(),
                            Level1 = SELTEFENConvert.ToInt32(row["Level1"]),
                            Level2 = SELTEFENConvert.ToInt32(row["Level2"]),
                            Level3 = SELTEFENConvert.ToInt32(row["Level3"]),
                            Level4 = SELTEFENConvert.ToInt32(row["Level4"]),
                            Level5 = SELTEFENConvert.ToInt32(row["Level5"]),
                            Level6 = SELTEFENConvert.ToInt32(row["Level6"]),
                            Delay = SELTEFENConvert.ToInt32(row["Delay"]),
                            Extended = SELTEFENConvert.ToBoolean(row["Extended"]),
                            INV = SELTEFENConvert.ToBoolean(row["INV"]),
                            GEN_CTR = SELTEFENConvert.ToBoolean(row["GEN_CTR"]),
                            DIRUP = SELTEFENConvert.ToBoolean(row["DIRUP"]),
                            VALUP = SELTEFENConvert.ToBoolean(row["VALUP"]),
                            DIRDW = SELTEFENConvert.ToBoolean(row["DIRDW"]),
                            VALDW = SELTEFENConvert.ToBoolean(row["VALDW"]),
                            DistributionsCodList = SELTEFENConvert.ToString(row["DistributionsCodList"]),
                        };
                        list.Add(p);
                        if (CodSensor != string.Empty)
                        {
                            break;
                        }
                    }
                }
            }

            return list.AsQueryable().OrderBy(x => x.Name);
        }

        /// <summary>
        /// Returns the matching gas level sensor, or a new empty one on a miss, so the result is
        /// never null.
        /// </summary>
        public virtual GasLevelSensor GetGasLevelSensorByCode(string Code)
        {
            GasLevelSensor k = new GasLevelSensor();

            List<GasLevelSensor> l = GetAllGasLevelSensors(Code).ToList();
            if (l.Count > 0)
            {
                k = l[0];
            }

            return k;
        }


        public virtual Boolean AddNewGasLevelSensor(GasLevelSensor k)
        {
            return false;
        }

        public virtual Boolean UpdateGasLevelSensor(GasLevelSensor k)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateGasLevelSensor(GasLevelSensor k)
        {
            return false;
        }
        #endregion

        #region TemperatureSensor
        public virtual IQueryable<TemperatureSensor> GetAllTemperatureSensors()
        {
            return GetAllTemperatureSensors(string.Empty);
        }

        /// <summary>
        /// Reads TemperatureSensors, filtered by CodSensor when given. Reference is first turned
        /// into text with ToString, so a DBNull cell reaches SELTEFENConvert.ToInt32 as an empty
        /// string.
        /// </summary>
        private IQueryable<TemperatureSensor> GetAllTemperatureSensors(String CodSensor)
        {
            List<TemperatureSensor> list = new List<TemperatureSensor>();
            DataTable t = DB.Tables["TemperatureSensors"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    if (CodSensor == string.Empty || row["CodSensor"].ToString() == CodSensor)
                    {
                        TemperatureSensor p = new TemperatureSensor()
                        {
                            CodSensor = row["CodSensor"].ToString(),
                            Name = row["Name"].ToString(),
                            Reference = SELTEFENConvert.ToInt32(row["Reference"].ToString()),
                        };
                        list.Add(p);
                        if (CodSensor != string.Empty)
                        {
                            break;
                        }
                    }
                }
            }

            // Sorted by Name. Distributions and pressure sensors look sensors up in this list by
            // CodSensor.
            return list.AsQueryable().OrderBy(x => x.Name);
        }

        public virtual TemperatureSensor GetTemperatureSensorByCode(string Code)
        {
            TemperatureSensor k = new TemperatureSensor();

            List<TemperatureSensor> l = GetAllTemperatureSensors(Code).ToList();
            if (l.Count > 0)
            {
                k = l[0];
            }

            return k;
        }


        public virtual Boolean AddNewTemperatureSensor(TemperatureSensor k)
        {
            return false;
        }

        public virtual Boolean UpdateTemperatureSensor(TemperatureSensor k)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateTemperatureSensor(TemperatureSensor k)
        {
            return false;
        }
        #endregion

        #region LambdaSensor
        public virtual IQueryable<LambdaSensor> GetAllLambdaSensors()
        {
            return GetAllLambdaSensors(string.Empty);
        }

        /// <summary>
        /// Uses the same pattern as the other sensor readers: optional code filter, stop at first
        /// match, a missing table gives an empty result, sorted by Name, and millivolt limits
        /// copied as ints.
        /// </summary>
        private IQueryable<LambdaSensor> GetAllLambdaSensors(String CodSensor)
        {
            List<LambdaSensor> list = new List<LambdaSensor>();
            DataTable t = DB.Tables["LambdaSensors"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    if (CodSensor == string.Empty || row["CodSensor"].ToString() == CodSensor)
                    {
                        LambdaSensor p = new LambdaSensor()
                        {
                            CodSensor = row["CodSensor"].ToString(),
                            Name = row["Name"].ToString(),
                            Minmv = SELTEFENConvert.ToInt32(row["Minmv"]),
                            Maxmv = SELTEFENConvert.ToInt32(row["Maxmv"]),
                            HighAnt = SELTEFENConvert.ToInt32(row["HighAnt"]),
                            LowAnt = SELTEFENConvert.ToInt32(row["LowAnt"]),
                            HighPost = SELTEFENConvert.ToInt32(row["HighPost"]),
                            LowPost = SELTEFENConvert.ToInt32(row["LowPost"]),
                            DistributionsCodList = SELTEFENConvert.ToString(row["DistributionsCodList"]),
                        };
                        list.Add(p);
                        if (CodSensor != string.Empty)
                        {
                            break;
                        }
                    }
                }
            }

            return list.AsQueryable().OrderBy(x => x.Name);
        }

        /// <summary>
        /// Returns the matching lambda sensor, or a new empty LambdaSensor when the code is
        /// unknown.
        /// </summary>
        public virtual LambdaSensor GetLambdaSensorByCode(string Code)
        {
            LambdaSensor k = new LambdaSensor();

            List<LambdaSensor> l = GetAllLambdaSensors(Code).ToList();
            if (l.Count > 0)
            {
                k = l[0];
            }

            return k;
        }


        public virtual Boolean AddNewLambdaSensor(LambdaSensor k)
        {
            return false;
        }

        public virtual Boolean UpdateLambdaSensor(LambdaSensor k)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateLambdaSensor(LambdaSensor k)
        {
            return false;
        }
        #endregion

        #region Maps

        public virtual IQueryable<Map> GetAllMaps()
        {
            return GetAllMaps(string.Empty);
        }

        /// <summary>
        /// incFirm is not consulted, so this returns the same maps as GetAllMaps().
        /// </summary>
        public virtual IQueryable<Map> GetAllMaps(Boolean incFirm)
        {
            return GetAllMaps(string.Empty);
        }

        /// <summary>
        /// Builds Map objects from Maps, optionally for one CodMap with a stop at the first match.
        /// Every map always gets its seven command objects resolved, whoever calls, so even a
        /// single map lookup rebuilds the command list seven times.
        /// </summary>
        private IQueryable<Map> GetAllMaps(String code)
        {
            List<Map> list = new List<Map>();
            DataTable t = DB.Tables["Maps"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    if (code == string.Empty || row["CodMap"].ToString() == code)
                    {
                        #region "Map"
                        Map m = new Map()
                        {
                            CodMap = row["CodMap"].ToString(),
                            Description = string.Empty,
                            Type = SELTEFENConvert.ToInt32(row["Type"]),
                            RepeatRate = SELTEFENConvert.ToInt32(row["RepeatRate"]),
                            LoopType = SELTEFENConvert.ToInt32(row["LoopType"]),
                            xAxisConversionLength = SELTEFENConvert.ToInt32(row["xAxisConversionLength"]),
                            xAxisLength = SELTEFENConvert.ToInt32(row["xAxisLength"]),
                            xAxisMultiplier = SELTEFENConvert.ToInt32(row["xAxisMultiplier"]),
                            xAxisVisibility = row["xAxisVisibility"].ToString(),
                            xAxisValues = row["xAxisValues"].ToString(),
                            yAxisConversionLength = SELTEFENConvert.ToInt32(row["yAxisConversionLength"]),
                            yAxisLength = SELTEFENConvert.ToInt32(row["yAxisLength"]),
                            yAxisMultiplier = SELTEFENConvert.ToInt32(row["yAxisMultiplier"]),
                            yAxisVisibility = row["yAxisVisibility"].ToString(),
                            yAxisValues = row["yAxisValues"].ToString(),
                            ParaNameCurrValueX = row["ParaNameCurrValueX"].ToString(),
                            ParaNameCurrValueY = row["ParaNameCurrValueY"].ToString(),
                            MapDataDirection = SELTEFENConvert.ToInt32(row["MapDataDirection"]),
                            SignedValues = SELTEFENConvert.ToBoolean(row["SignedValues"]),
                            SplitMessageMode = SELTEFENConvert.ToInt32(row["SplitMessageMode"]),
                            xAxisRound = SELTEFENConvert.ToInt32(row["xAxisRound"]),
                            yAxisRound = SELTEFENConvert.ToDecimal(row["yAxisRound"]),
                            OffsetStart = SELTEFENConvert.ToInt32(row["OffsetStart"]),
                            KConv = SELTEFENConvert.ToDecimal(row["KConv"]),
                            ValueRound = SELTEFENConvert.ToDecimal(row["ValueRound"]),
                            DefaultBlockName = SELTEFENConvert.ToString(row["DefaultBlockName"]),
                            DefaultBlockXName = SELTEFENConvert.ToString(row["DefaultBlockXName"]),
                            DefaultBlockYName = SELTEFENConvert.ToString(row["DefaultBlockYName"]),
                            CodCommandRead = row["CodCommandRead"].ToString(),
                            CodCommandWrite = row["CodCommandWrite"].ToString(),
                            CodCommandErase = row["CodCommandErase"].ToString(),
                            CodCommandReadAxisX = row["CodCommandReadAxisX"].ToString(),
                            CodCommandWriteAxisX = row["CodCommandWriteAxisX"].ToString(),
                            CodCommandReadAxisY = row["CodCommandReadAxisY"].ToString(),
                            CodCommandWriteAxisY = row["CodCommandWriteAxisY"].ToString(),
                            xAxisOffset = SELTEFENConvert.ToInt32(row["xAxisOffset"]),
                            yAxisOffset = SELTEFENConvert.ToInt32(row["yAxisOffset"]),
                        };

                        // DefaultData, DefaultAxisX and DefaultAxisY are optional in the schema.
                        // When a column is absent, the property stays at its default.
                        if (t.Columns.Contains("DefaultData"))
                        {
                            m.DefaultData = SELTEFENConvert.ToString(row["DefaultData"]);
                        }

                        if (t.Columns.Contains("DefaultAxisX"))
                        {
                            m.DefaultAxisX = SELTEFENConvert.ToString(row["DefaultAxisX"]);
                        }

                        if (t.Columns.Contains("DefaultAxisY"))
                        {
                            m.DefaultAxisY = SELTEFENConvert.ToString(row["DefaultAxisY"]);
                        }

                        // Each command code is matched exactly against CodCommand. Codes that are
                        // empty or unknown leave the matching command property null, such as
                        // CommandErase for a map with no erase command.
                        m.CommandRead = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandRead);
                        m.CommandWrite = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandWrite);
                        m.CommandErase = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandErase);
                        m.CommandReadAxisX = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandReadAxisX);
                        m.CommandWriteAxisX = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandWriteAxisX);
                        m.CommandReadAxisY = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandReadAxisY);
                        m.CommandWriteAxisY = GetAllCommands(false).FirstOrDefault(x => x.CodCommand == m.CodCommandWriteAxisY);

                        list.Add(m);
                        if (code != string.Empty)
                        {
                            break;
                        }
                        #endregion
                    }

                }
            }

            return list.AsQueryable();
        }

        /// <summary>
        /// Returns the map with this code, hydrated with its commands, or a new empty Map when the
        /// code is unknown.
        /// </summary>
        public virtual Map GetMapByCode(string code)
        {
            Map k = new Map();

            List<Map> l = GetAllMaps(code).ToList();
            if (l.Count > 0)
            {
                k = l[0];
            }

            return k;
        }

        public virtual Boolean AddNewMap(Map m)
        {
            return false;
        }

        public virtual Boolean UpdateMap(Map m)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateMap(Map m)
        {
            return false;
        }

        /// <summary>
        /// Includes a map when its FirmwaresSerialized text contains id as a substring. An empty id
        /// is contained in every string and so returns every map. Each hit is rebuilt through
        /// GetMapByCode, which scans the table again from the start.
        /// </summary>
        public virtual IQueryable<Map> GetMapsByFirmwareID(string id)
        {
            List<Map> list = new List<Map>();
            DataTable t = DB.Tables["Maps"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (SELTEFENConvert.ToString(t.Rows[i]["FirmwaresSerialized"]).Contains(id))
                {
                    list.Add(GetMapByCode(t.Rows[i]["CodMap"].ToString()));
                }
            }

            return list.AsQueryable();
        }


        public virtual IQueryable<CompInfoBase> GetAllComps()
        {
            return GetAllComps(string.Empty);
        }

        /// <summary>
        /// incfirm is not consulted, so this returns the same rows as GetAllComps().
        /// </summary>
        public virtual IQueryable<CompInfoBase> GetAllComps(Boolean incfirm)
        {
            return GetAllComps(string.Empty);
        }

        /// <summary>
        /// Reads CompInfoBases: an empty code returns all rows, otherwise only the first row with
        /// that CodComp. Description is always empty.
        /// </summary>
        public virtual IQueryable<CompInfoBase> GetAllComps(string code)
        {
            List<CompInfoBase> list = new List<CompInfoBase>();
            DataTable t = DB.Tables["CompInfoBases"];

            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (code == string.Empty || t.Rows[i]["CodComp"].ToString() == code)
                {
                    #region "Comp"
                    CompInfoBase m = new CompInfoBase()
                    {
                        CodComp = t.Rows[i]["CodComp"].ToString(),
                        Description = string.Empty,
                        AxisStartWith = t.Rows[i]["AxisStartWith"].ToString(),
                        ValueStartWith = t.Rows[i]["ValueStartWith"].ToString(),
                        Type = SELTEFENConvert.ToInt32(t.Rows[i]["Type"]),
                        Length = SELTEFENConvert.ToInt32(t.Rows[i]["Length"]),
                        TradTitle = t.Rows[i]["TradTitle"].ToString(),
                        TradCol0 = t.Rows[i]["TradCol0"].ToString(),
                        TradCol1 = t.Rows[i]["TradCol1"].ToString(),
                        VisibilityMask = t.Rows[i]["VisibilityMask"].ToString(),
                        ParaNameCurrValue = t.Rows[i]["ParaNameCurrValue"].ToString()
                    };

                    list.Add(m);
                    if (code != string.Empty)
                    {
                        break;
                    }
                    #endregion
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewComp(CompInfoBase c)
        {
            return false;
        }

        public virtual Boolean UpdateComp(CompInfoBase c)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateComp(CompInfoBase c)
        {
            return false;
        }

        /// <summary>
        /// Returns the matching CompInfoBase, or a new empty one when the code is unknown.
        /// </summary>
        public virtual CompInfoBase GetCompByCode(string code)
        {
            CompInfoBase k = new CompInfoBase();

            List<CompInfoBase> l = GetAllComps(code).ToList();
            if (l.Count > 0)
            {
                k = l[0];
            }

            return k;
        }

        /// <summary>
        /// Uses the same substring match on FirmwaresSerialized as GetMapsByFirmwareID, with each
        /// hit rebuilt through GetCompByCode.
        /// </summary>
        public virtual IQueryable<CompInfoBase> GetCompsByFirmwareID(string id)
        {
            List<CompInfoBase> list = new List<CompInfoBase>();
            DataTable t = DB.Tables["CompInfoBases"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (SELTEFENConvert.ToString(t.Rows[i]["FirmwaresSerialized"]).Contains(id))
                {
                    list.Add(GetCompByCode(t.Rows[i]["CodComp"].ToString()));
                }
            }

            return list.AsQueryable();
        }

        #endregion

        #region Argument

        public virtual IQueryable<Argument> GetAllArguments()
        {
            return GetAllArguments(true, string.Empty);
        }

        /// <summary>
        /// A row matches when codArgument is empty or equals the row's code or its Name. Unlike the
        /// other code lookups there is no break, so every row matching by code or by name is
        /// returned.
        /// </summary>
        private IQueryable<Argument> GetAllArguments(Boolean CreateObjectCollection, String codArgument)
        {
            List<Argument> list = new List<Argument>();
            DataTable t = DB.Tables["Arguments"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                // The filter indexes the column as codArgument, while the copy below uses
                // CodArgument. DataColumnCollection name lookup falls back to a case-insensitive
                // match, so both reach the same column as long as no two columns differ only by
                // case.
                if (codArgument == string.Empty || t.Rows[i]["codArgument"].ToString() == codArgument || t.Rows[i]["Name"].ToString() == codArgument)
                {
                    Argument a = new Argument();

                    a.CodArgument = t.Rows[i]["CodArgument"].ToString();
                    a.EsaCode = t.Rows[i]["EsaCode"].ToString();
                    a.Description = t.Rows[i]["Description"].ToString();
                    a.Name = t.Rows[i]["Name"].ToString();
                    list.Add(a);
                }
            }
            return list.AsQueryable();
        }

        public virtual Argument GetArgumentByID(string id)
        {
            return new Argument();
        }

        public virtual Boolean AddNewArgument(Argument c)
        {
            return false;
        }

        public virtual Boolean UpdateArgument(Argument c)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateArgument(Argument c)
        {
            return false;
        }

        #endregion

        #region MessageArgument

        public virtual IQueryable<MessageArgument> GetAllMessageArguments()
        {
            return GetAllMessageArguments(true, string.Empty);
        }

        /// <summary>
        /// Links messages to arguments with a Position, keeping all rows for the given CodMessage
        /// in table order. With the flag true, each link gets its Message and Argument through
        /// First. A CodMessage missing from Messages throws InvalidOperationException.
        /// </summary>
        private IQueryable<MessageArgument> GetAllMessageArguments(Boolean CreateObjectCollection, String codMessage)
        {
            List<MessageArgument> list = new List<MessageArgument>();
            DataTable t = DB.Tables["MessageArguments"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (codMessage == string.Empty || t.Rows[i]["CodMessage"].ToString() == codMessage)
                {
                    MessageArgument ma = new MessageArgument();
                    ma.CodMessage = t.Rows[i]["CodMessage"].ToString();
                    ma.CodArgument = t.Rows[i]["CodArgument"].ToString();
                    ma.Position = SELTEFENConvert.ToInt32(t.Rows[i]["Position"]);

                    if (CreateObjectCollection)
                    {
                        ma.Message = GetAllMessages(false, ma.CodMessage).First();
                        // GetAllArguments matches by code or name, and First takes the earliest of
                        // those matches. A code absent as both code and name throws
                        // InvalidOperationException.
                        ma.Argument = GetAllArguments(false, ma.CodArgument).First();
                    }

                    list.Add(ma);
                }
            }
            return list.AsQueryable();
        }

        public virtual IQueryable<MessageArgument> GetAllMessageArgumentsByMessageID(string id)
        {
            return GetAllMessageArguments(true, id);
        }

        public virtual Boolean AddOrUpdateMessageArgument(MessageArgument mp)
        {
            return false;
        }

        #endregion

        #region KitParameterValue
        public virtual IQueryable<KitParameterValue> GetAllKitParameterValues()
        {
            return GetAllKitParameterValuesByKitID(string.Empty);
        }

        /// <summary>
        /// An empty id returns every row; otherwise all rows whose CodKit equals id are returned,
        /// in table order. Value is kept as text.
        /// </summary>
        public virtual IQueryable<KitParameterValue> GetAllKitParameterValuesByKitID(string id)
        {
            List<KitParameterValue> list = new List<KitParameterValue>();
            DataTable t = DB.Tables["KitParameterValues"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (id == string.Empty || t.Rows[i]["CodKit"].ToString() == id)
                {
                    KitParameterValue kpv = new KitParameterValue();
                    kpv.CodKit = t.Rows[i]["CodKit"].ToString();
                    kpv.CodParameter = t.Rows[i]["CodParameter"].ToString();
                    kpv.Value = SELTEFENConvert.ToString(t.Rows[i]["Value"]);
                    list.Add(kpv);
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddOrUpdateKitParameterValue(KitParameterValue kpv)
        {
            return false;
        }

        public virtual Boolean DeleteKitParameterValue(KitParameterValue kpv)
        {
            return false;
        }
        #endregion

        #region KitMaps
        public virtual IQueryable<KitMap> GetAllKitMaps()
        {
            return GetAllKitMapsByKitID(string.Empty);
        }

        /// <summary>
        /// Uses the same kit filter as kit parameter values, but a missing KitMaps table gives an
        /// empty result. MapData and the axis data are kept as the stored text.
        /// </summary>
        public virtual IQueryable<KitMap> GetAllKitMapsByKitID(string id)
        {
            List<KitMap> list = new List<KitMap>();
            DataTable t = DB.Tables["KitMaps"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    if (id == string.Empty || row["CodKit"].ToString() == id)
                    {
                        KitMap kpv = new KitMap()
                        {
                            CodKit = row["CodKit"].ToString(),
                            CodMap = row["CodMap"].ToString(),
                            MapData = row["MapData"].ToString(),
                            AxisXData = row["AxisXData"].ToString(),
                            AxisYData = row["AxisYData"].ToString(),
                        };

                        // CodTuneProfile is an optional column. When the schema lacks it, the
                        // property stays at its default.
                        if (t.Columns.Contains("CodTuneProfile"))
                        {
                            kpv.CodTuneProfile = row["CodTuneProfile"].ToString();
                        }

                        list.Add(kpv);
                    }
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddOrUpdateKitMap(KitMap km)
        {
            return false;
        }

        public virtual Boolean DeleteKitMap(KitMap km)
        {
            return false;
        }
        #endregion

        #region PidParameter
        public virtual IQueryable<PidParameter> GetAllPidParameters()
        {
            return GetAllPidParameters(true, string.Empty);
        }

        /// <summary>
        /// An empty code returns all rows; otherwise only the first row with that CodPidParameter.
        /// ConversionParam1 and ConversionParam2 are read as doubles, and the other fields as text.
        /// </summary>
        private IQueryable<PidParameter> GetAllPidParameters(Boolean CreateObjectCollection, String code)
        {
            List<PidParameter> list = new List<PidParameter>();
            DataTable t = DB.Tables["PidParameters"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (code == string.Empty || t.Rows[i]["CodPidParameter"].ToString() == code)
                {
                    PidParameter p = new PidParameter();
                    p.CodPidParameter = t.Rows[i]["CodPidParameter"].ToString();
                    p.CodTranslation = SELTEFENConvert.ToString(t.Rows[i]["CodTranslation"]);
                    p.ConversionMode = SELTEFENConvert.ToString(t.Rows[i]["ConversionMode"]);
                    p.ConversionParam1 = SELTEFENConvert.ToDouble(t.Rows[i]["ConversionParam1"]);
                    p.ConversionParam2 = SELTEFENConvert.ToDouble(t.Rows[i]["ConversionParam2"]);
                    p.Description = t.Rows[i]["Description"].ToString();
                    p.Format = SELTEFENConvert.ToString(t.Rows[i]["Format"]);
                    p.PID = SELTEFENConvert.ToString(t.Rows[i]["PID"]);
                    p.ValueByteName = SELTEFENConvert.ToString(t.Rows[i]["ValueByteName"]);
                    p.ValueMask = SELTEFENConvert.ToString(t.Rows[i]["ValueMask"]);
                    p.MeasureUnit = SELTEFENConvert.ToString(t.Rows[i]["MeasureUnit"]);

                    list.Add(p);
                    if (code != string.Empty)
                    {
                        break;
                    }
                }
            }
            return list.AsQueryable();
        }

        /// <summary>
        /// Returns the matching PID parameter, or a new empty one when the code is unknown.
        /// </summary>
        public virtual PidParameter GetPidParameterByCode(string code)
        {
            PidParameter r = new PidParameter();
            DataTable t = DB.Tables["PidParameters"];
            List<PidParameter> l = GetAllPidParameters(false, code).ToList();
            if (l.Count > 0)
            {
                r = l[0];
            }

            return r;
        }

        public virtual Boolean AddNewPidParameter(PidParameter p)
        {
            return false;
        }

        public virtual Boolean UpdatePidParameter(PidParameter p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdatePidParameter(PidParameter p)
        {
            return false;
        }
        #endregion

        #region PidParameterResult
        public virtual IQueryable<PidParameterResult> GetAllPidParameterResults()
        {
            return GetAllPidParameterResults(true, string.Empty);
        }

        /// <summary>
        /// Keeps every row for the code, not only the first, so that GetPidParameterResultsByCode
        /// can then choose among them by Value.
        /// </summary>
        private IQueryable<PidParameterResult> GetAllPidParameterResults(Boolean CreateObjectCollection, String code)
        {
            List<PidParameterResult> list = new List<PidParameterResult>();
            DataTable t = DB.Tables["PidParameterResults"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                if (code == string.Empty || t.Rows[i]["CodPidParameter"].ToString() == code)
                {
                    PidParameterResult p = new PidParameterResult();
                    p.CodPidParameter = t.Rows[i]["CodPidParameter"].ToString();
                    p.CodTranslation = SELTEFENConvert.ToString(t.Rows[i]["CodTranslation"]);
                    p.Value = SELTEFENConvert.ToInt32(t.Rows[i]["Value"]);

                    list.Add(p);
                }
            }
            return list.AsQueryable();
        }

        /// <summary>
        /// Picks the first result whose code and integer Value both match, or a new empty result
        /// when none does. Example: code P1 with rows for values 0 and 1, asked for value 1,
        /// returns the second row.
        /// </summary>
        public virtual PidParameterResult GetPidParameterResultsByCode(string code, int value)
        {
            PidParameterResult r = new PidParameterResult();
            DataTable t = DB.Tables["PidParameterResults"];
            List<PidParameterResult> l = GetAllPidParameterResults(false, code).Where(x => x.Value == value).ToList();
            if (l.Count > 0)
            {
                r = l[0];
            }

            return r;
        }

        public virtual Boolean AddNewPidParameterResult(PidParameterResult p)
        {
            return false;
        }

        public virtual Boolean UpdatePidParameterResult(PidParameterResult p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdatePidParameterResult(PidParameterResult p)
        {
            return false;
        }
        #endregion

        #region TuneConfig
        public virtual IQueryable<TuneConfig> GetAllTuneConfigs()
        {
            return null;
        }

        public virtual IQueryable<TuneParameter> GetAllTuneParameters()
        {
            return null;
        }

        /// <summary>
        /// Copies every TuneParameterConfigValues row. Value is read as an int.
        /// </summary>
        public virtual IQueryable<TuneParameterConfigValue> GetAllTuneParameterConfigValues()
        {
            List<TuneParameterConfigValue> list = new List<TuneParameterConfigValue>();
            DataTable t = DB.Tables["TuneParameterConfigValues"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                TuneParameterConfigValue tpc = new TuneParameterConfigValue();
                tpc.CodTuneConfig = t.Rows[i]["CodTuneConfig"].ToString();
                tpc.CodTuneParameter = SELTEFENConvert.ToString(t.Rows[i]["CodTuneParameter"]);
                tpc.Value = SELTEFENConvert.ToInt32(t.Rows[i]["Value"]);
                list.Add(tpc);
            }

            return list.AsQueryable();
        }
        #endregion

        #region TuneProfiles
        public virtual IQueryable<TuneProfile> GetAllTuneProfiles()
        {
            return GetAllTuneProfiles(true, string.Empty);
        }

        /// <summary>
        /// An empty code returns every profile; otherwise only the first profile with that
        /// CodTuneProfile. A null code matches no row, because the filter compares it with
        /// string.Empty and no cell text equals null. A missing table gives an empty result.
        /// </summary>
        private IQueryable<TuneProfile> GetAllTuneProfiles(Boolean CreateObjectCollection, String code)
        {
            List<TuneProfile> list = new List<TuneProfile>();
            DataTable t = DB.Tables["TuneProfiles"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    if (code == string.Empty || row["CodTuneProfile"].ToString() == code)
                    {
                        TuneProfile p = new TuneProfile()
                        {
                            CodTuneProfile = row["CodTuneProfile"].ToString(),
                            Description = SELTEFENConvert.ToString(row["Description"]),
                            DivFact = SELTEFENConvert.ToInt32(row["DivFact"]),
                            KmaxMap = SELTEFENConvert.ToInt32(row["KmaxMap"]),
                            KminMap = SELTEFENConvert.ToInt32(row["KminMap"]),
                            IsSpecific = SELTEFENConvert.ToBoolean(row["IsSpecific"]),
                            QMap = SELTEFENConvert.ToString(row["QMap"]),
                            MMap = SELTEFENConvert.ToString(row["MMap"]),
                            GasType = SELTEFENConvert.ToInt32(row["GasType"]),
                            CodInjector = SELTEFENConvert.ToString(row["CodInjector"])
                        };
                        list.Add(p);
                        if (!string.IsNullOrEmpty(code))
                        {
                            break;
                        }
                    }
                }
            }
            return list.AsQueryable();
        }

        /// <summary>
        /// Filters the one-row result by code and falls back to a new TuneProfile when the code is
        /// unknown.
        /// </summary>
        public virtual TuneProfile GetTuneProfilesByCode(string code)
        {
            TuneProfile r = new TuneProfile();
            DataTable t = DB.Tables["TuneProfiles"];
            List<TuneProfile> l = GetAllTuneProfiles(false, code).Where(x => x.CodTuneProfile == code).ToList();
            if (l.Count > 0)
            {
                r = l[0];
            }

            return r;
        }


        public virtual Boolean AddNewTuneProfile(TuneProfile p)
        {
            return false;
        }

        public virtual Boolean UpdateTuneProfile(TuneProfile p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateTuneProfile(TuneProfile p)
        {
            return false;
        }
        #endregion

        #region InjectorKitTuneProfile
        /// <summary>
        /// Each row ties an injector and a kit to a tune profile. All rows are returned in table
        /// order.
        /// </summary>
        public virtual IQueryable<InjectorKitTuneProfile> GetAllInjectorKitTuneProfiles()
        {
            List<InjectorKitTuneProfile> list = new List<InjectorKitTuneProfile>();
            DataTable t = DB.Tables["InjectorKitTuneProfiles"];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                InjectorKitTuneProfile tpc = new InjectorKitTuneProfile();
                tpc.CodInjector = t.Rows[i]["CodInjector"].ToString();
                tpc.CodKit = t.Rows[i]["CodKit"].ToString();
                tpc.CodTuneProfile = t.Rows[i]["CodTuneProfile"].ToString();
                list.Add(tpc);
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewInjectorKitTuneProfile(InjectorKitTuneProfile p)
        {
            return false;
        }

        public virtual Boolean UpdateInjectorKitTuneProfile(InjectorKitTuneProfile p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateInjectorKitTuneProfile(InjectorKitTuneProfile p)
        {
            return false;
        }


        public virtual Boolean DeleteInjectorKitTuneProfile(InjectorKitTuneProfile p)
        {
            return false;
        }
        #endregion

        #region DistributionUnlockCodes
        /// <summary>
        /// Builds unlock-code rows, with an empty result when the table is missing.
        /// GetAllDistributions relies on this list when it picks super-expert codes by level 30 and
        /// expert codes by level 20.
        /// </summary>
        public virtual IQueryable<DistributionUnlockCode> GetAllDistributionUnlockCodes()
        {
            List<DistributionUnlockCode> list = new List<DistributionUnlockCode>();
            DataTable t = DB.Tables["DistributionUnlockCodes"];
            if (t != null)
            {
                for (int i = 0; i < t.Rows.Count; i++)
                {
                    DistributionUnlockCode tpc = new DistributionUnlockCode();
                    tpc.CodDistribution = t.Rows[i]["CodDistribution"].ToString();
                    tpc.UnlockCodes = SELTEFENConvert.ToString(t.Rows[i]["UnlockCodes"]);
                    // A stored level of 0 is reported as 30, and every other level passes through
                    // unchanged. Example: stored levels 0, 20 and 30 come back as 30, 20 and 30.
                    if (SELTEFENConvert.ToInt32(t.Rows[i]["UnlockLevel"]) == 0)
                    {
                        tpc.UnlockLevel = 30;
                    }
                    else
                    {
                        tpc.UnlockLevel = SELTEFENConvert.ToInt32(t.Rows[i]["UnlockLevel"]);
                    }

                    list.Add(tpc);
                }
            }

            return list.AsQueryable();
        }
        public virtual Boolean AddNewDistributionUnlockCodes(DistributionUnlockCode p)
        {
            return false;
        }

        public virtual Boolean UpdateDistributionUnlockCodes(DistributionUnlockCode p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateDistributionUnlockCodes(DistributionUnlockCode p)
        {
            return false;
        }


        public virtual Boolean DeleteDistributionUnlockCodes(DistributionUnlockCode p)
        {
            return false;
        }
        #endregion

        #region DistributionGasTemperatureSensors
        public virtual IQueryable<DistributionGasTemperatureSensor> GetAllDistributionGasTemperatureSensors()
        {
            return null;
        }
        public virtual Boolean AddNewDistributionGasTemperatureSensors(DistributionGasTemperatureSensor p)
        {
            return false;
        }

        public virtual Boolean UpdateDistributionGasTemperatureSensors(DistributionGasTemperatureSensor p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateDistributionGasTemperatureSensors(DistributionGasTemperatureSensor p)
        {
            return false;
        }


        public virtual Boolean DeleteDistributionGasTemperatureSensors(DistributionGasTemperatureSensor p)
        {
            return false;
        }
        #endregion

        #region DistributionWaterTemperatureSensors
        public virtual IQueryable<DistributionWaterTemperatureSensor> GetAllDistributionWaterTemperatureSensors()
        {
            return null;
        }
        public virtual Boolean AddNewDistributionWaterTemperatureSensors(DistributionWaterTemperatureSensor p)
        {
            return false;
        }

        public virtual Boolean UpdateDistributionWaterTemperatureSensors(DistributionWaterTemperatureSensor p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateDistributionWaterTemperatureSensors(DistributionWaterTemperatureSensor p)
        {
            return false;
        }


        public virtual Boolean DeleteDistributionWaterTemperatureSensors(DistributionWaterTemperatureSensor p)
        {
            return false;
        }
        #endregion

        #region InjectorsDistribution
        public virtual IQueryable<InjectorDistribution> GetAllInjectorDistributions()
        {
            return null;
        }
        public virtual Boolean AddNewInjectorDistribution(InjectorDistribution p)
        {
            return false;
        }

        public virtual Boolean UpdateInjectorDistribution(InjectorDistribution p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateInjectorDistribution(InjectorDistribution p)
        {
            return false;
        }


        public virtual Boolean DeleteInjectorDistribution(InjectorDistribution p)
        {
            return false;
        }
        #endregion

        #region DistributionComponentUI
        public virtual IQueryable<DistributionComponentUI> GetAllDistributionComponentUIs()
        {
            return GetAllDistributionComponentUIs(string.Empty);
        }

        /// <summary>
        /// Filters by exact CodDistribution. Unlike parameter values, there is no administrator
        /// fallback. EnabledUserLevel and VisibleUserLevel are read as ints.
        /// </summary>
        public virtual IQueryable<DistributionComponentUI> GetAllDistributionComponentUIs(string codDistribution)
        {
            List<DistributionComponentUI> list = new List<DistributionComponentUI>();
            DataTable t = DB.Tables["DistributionComponentUIs"];
            if (t != null)
            {
                for (int i = 0; i < t.Rows.Count; i++)
                {
                    if (codDistribution == string.Empty || codDistribution == t.Rows[i]["CodDistribution"].ToString())
                    {
                        DistributionComponentUI p = new DistributionComponentUI();
                        p.CodDistribution = t.Rows[i]["CodDistribution"].ToString();
                        p.CodComponent = t.Rows[i]["CodComponent"].ToString();
                        p.EnabledUserLevel = SELTEFENConvert.ToInt32(t.Rows[i]["EnabledUserLevel"]);
                        p.VisibleUserLevel = SELTEFENConvert.ToInt32(t.Rows[i]["VisibleUserLevel"]);
                        list.Add(p);
                    }
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewDistributionComponentUI(DistributionComponentUI p)
        {
            return false;
        }

        public virtual Boolean UpdateDistributionComponentUI(DistributionComponentUI p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateDistributionComponentUI(DistributionComponentUI p)
        {
            return false;
        }


        public virtual Boolean DeleteDistributionComponentUI(DistributionComponentUI p)
        {
            return false;
        }
        #endregion

        #region DistributionExtraInfo
        public virtual IQueryable<ExtraInfo> GetAllDistributionExtraInfos()
        {
            return GetAllDistributionExtraInfos(string.Empty);
        }

        /// <summary>
        /// Reads the ExtraInfo table, filtered by exact CodDistribution when a code is given. A
        /// missing table gives an empty result.
        /// </summary>
        public virtual IQueryable<ExtraInfo> GetAllDistributionExtraInfos(string codDistribution)
        {
            List<ExtraInfo> list = new List<ExtraInfo>();
            DataTable t = DB.Tables["ExtraInfo"];
            if (t != null)
            {
                for (int i = 0; i < t.Rows.Count; i++)
                {
                    if (codDistribution == string.Empty || codDistribution == t.Rows[i]["CodDistribution"].ToString())
                    {
                        ExtraInfo p = new ExtraInfo();
                        p.CodDistribution = t.Rows[i]["CodDistribution"].ToString();
                        // DateTime.Parse uses the current culture, so the stored text must be
                        // readable in it. An empty or DBNull cell becomes an empty string, which
                        // throws FormatException and ends the whole call.
                        p.DataExpDate = DateTime.Parse(t.Rows[i]["DataExpDate"].ToString());
                        p.DataExpSHA = t.Rows[i]["DataExpSHA"].ToString();
                        p.DataExpVersion = t.Rows[i]["DataExpVersion"].ToString();
                        list.Add(p);
                    }
                }
            }

            return list.AsQueryable();
        }

        public virtual Boolean AddNewDistributionExtraInfo(ExtraInfo p)
        {
            return false;
        }

        public virtual Boolean UpdateDistributionExtraInfo(ExtraInfo p)
        {
            return false;
        }

        public virtual Boolean AddOrUpdateDistributionExtraInfo(ExtraInfo p)
        {
            return false;
        }


        public virtual Boolean DeleteDistributionExtraInfo(ExtraInfo p)
        {
            return false;
        }

        #endregion

        #region ClientRoot Remote
        /// <summary>
        /// Reads ClientRoot rows in table order, converting the id to an int and GenerateCodeMask
        /// to a bool. A missing table gives an empty result.
        /// </summary>
        public virtual IQueryable<ClientRoot> GetAllClientRoots()
        {
            List<ClientRoot> list = new List<ClientRoot>();
            DataTable t = DB.Tables["ClientRoot"];
            if (t != null)
            {
                foreach (DataRow row in t.Rows)
                {
                    ClientRoot c = new ClientRoot()
                    {
                        ClientRootId = SELTEFENConvert.ToInt32(row["ClientRootId"]),
                        Base = row["Base"].ToString(),
                        GenerateCodeMask = SELTEFENConvert.ToBoolean(row["GenerateCodeMask"]),
                    };
                    list.Add(c);
                }
            }

            return list.AsQueryable();
        }


        public virtual Boolean AddOrUpdateClientRoot(ClientRoot p)
        {
            return false;
        }

        #endregion

    }







}
