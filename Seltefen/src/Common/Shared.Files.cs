/*
 * The unit's configuration in a file: one KEY=VALUE line per parameter of the firmware in use
 * (values as invariant text), after the header lines HDistribution, HFirmware and HMaskingCode when
 * asked, every line encrypted with CriptCom. Reading one back checks the header, takes the firmware
 * and mask it names, and puts the values into the parameters; UpdateAllParameterFromFile then
 * writes them to the unit, or to the model alone when none is connected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Seltefen.Models;
using Seltefen.Models.Rt;
using Seltefen.Priv;

namespace Seltefen.Common
{
    public partial class Shared
    {
        /// <summary>The parameter lines of the last file read, in file order.</summary>
        private List<KeyValuePair<string, string>> fileValues = new List<KeyValuePair<string, string>>();

        /// <summary>Writes the configuration of the model in use to file; header adds the distribution, firmware and mask lines.</summary>
        public void WriteConfigurationToFile(string file, bool header)
        {
            Dispaccio d = Dispaccio.Instance;
            rtFirmwareManager fm = d.ViewModelOneInstance.FirmManager;
            List<string> lines = new List<string>();
            if (header)
            {
                lines.Add("HDistribution=" + d.DistributionInUse.CodDistribution);
                lines.Add("HFirmware=" + fm.FirmwareInUse?.CodFirmware);
                lines.Add("HMaskingCode=" + fm.MaskRead?.TextCode);
            }
            foreach (MessageParameter mp in d.MessageParameterList.GroupBy(x => x.Parameter.Name).Select(x => x.First()))
                lines.Add(mp.Parameter.Name + "=" + Convert.ToString(mp.Value, CultureInfo.InvariantCulture));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, new CriptCom(true).CriptMsg(string.Join(Environment.NewLine, lines)));
        }

        /// <summary>
        /// Reads a configuration file (encrypted or plain). A header of another distribution, or naming
        /// a firmware not in the lists, refuses it; a known firmware becomes the one in use, with the
        /// mask named. The values go into the data of their parameters' messages, which notify.
        /// </summary>
        public EnumReadDataFile ReadConfigurationFromFile(string file)
        {
            Dispaccio d = Dispaccio.Instance;
            if (!File.Exists(file))
                return EnumReadDataFile.FILE_NOT_FOUND;
            CriptCom cript = new CriptCom(true);
            string text = File.ReadAllText(file);
            if (cript.IsCripted(text))
                text = cript.DecriptMsg(text);

            Dictionary<string, string> header = new Dictionary<string, string>();
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            foreach (string line in text.Split(new[] { Environment.NewLine, "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = line.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = line.Substring(0, eq);
                if (key == "HDistribution" || key == "HFirmware" || key == "HMaskingCode")
                    header[key] = line.Substring(eq + 1);
                else
                    values.Add(new KeyValuePair<string, string>(key, line.Substring(eq + 1)));
            }

            if (header.TryGetValue("HDistribution", out string distribution) && distribution != d.DistributionInUse.CodDistribution)
                return EnumReadDataFile.ERR_DISTRIBUTION;
            if (header.TryGetValue("HFirmware", out string codFirmware))
            {
                Firmware fw = d.FirmwarerList.FirstOrDefault(x => x.CodFirmware == codFirmware);
                if (fw == null)
                    return EnumReadDataFile.ERR_FIRMWARE;
                rtFirmwareManager fm = d.ViewModelOneInstance.FirmManager;
                fm.FirmwareInUse = fw;
                if (header.TryGetValue("HMaskingCode", out string mask))
                    fm.MaskRead = d.MaskingList.FirstOrDefault(x => x.TextCode == mask) ?? new Masking { Name = mask, TextCode = mask, NameToUI = mask };
            }

            fileValues = values;
            foreach (IGrouping<Message, KeyValuePair<MessageParameter, string>> g in values.Select(x => new KeyValuePair<MessageParameter, string>(d.GetMessageParameter(x.Key), x.Value))
                                                                                             .Where(x => x.Key != null).GroupBy(x => x.Key.Message))
            {
                byte[] data = (byte[])g.Key.LastRead.Clone();
                foreach (KeyValuePair<MessageParameter, string> v in g)
                    v.Key.Encode(data, FileValue(v.Key, v.Value));
                g.Key.LastRead = data;
                d.MessageUpdated(g.Key);
            }
            return EnumReadDataFile.OK;
        }

        /// <summary>
        /// Writes the values of the last file read through Plist (to the unit when connected);
        /// forceWrite writes messages whose data they do not change as well. Which values:
        /// ALL_PARAMETERS takes every value, another constant only the values equal to it.
        /// Only the parameters of messages that have a write command are written: the others (the
        /// unit's live data) are already in the model from ReadConfigurationFromFile.
        /// </summary>
        public void UpdateAllParameterFromFile(EnumConstByte which, bool forceWrite)
        {
            Dispaccio d = Dispaccio.Instance;
            foreach (KeyValuePair<string, string> v in fileValues)
            {
                MessageParameter mp = d.GetMessageParameter(v.Key);
                if (mp == null || mp.Message.CommandWrite == null)
                    continue;
                object value = FileValue(mp, v.Value);
                if (which == EnumConstByte.ALL_PARAMETERS || SELTEFENConvert.ToDoubleFromConfig(value) == (byte)which)
                    d.Plist.Add(v.Key, value);
            }
            d.Plist.Execute(forceWrite, true);
        }

        /// <summary>
        /// True when the model of the firmware in use (the one a file named) can be built without a
        /// unit: none is connected and the repository holds that firmware's messages.
        /// </summary>
        public bool CanLoadOffline()
        {
            Dispaccio d = Dispaccio.Instance;
            Firmware fw = d.ViewModelOneInstance?.FirmManager.FirmwareInUse;
            return d.MotoreComunicazione?.IsConnected != true && fw != null && d.Rep.GetFirmwareMessagesByFirmwareID(false, fw.CodFirmware).Any();
        }

        /// <summary>A value of the file in its parameter's type: text, or a number written with the invariant culture.</summary>
        private static object FileValue(MessageParameter mp, string text)
        {
            return mp.Parameter.Type == 8 ? (object)text : SELTEFENConvert.ToDoubleFromConfig(text);
        }
    }
}
