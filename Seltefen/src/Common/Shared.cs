/*
 * Services of the library shared by the program and the parameters, used through an instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Seltefen.Models;
using Seltefen.Priv;

namespace Seltefen.Common
{
    public partial class Shared
    {
        /// <summary>
        /// The manifest resource of this library whose name ends with name ("res.a" finds
        /// "Seltefen.res.a"), or null when there is none.
        /// </summary>
        public Stream GetResourceStream(string name)
        {
            Assembly asm = typeof(Shared).Assembly;
            string res = asm.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith("." + name, StringComparison.OrdinalIgnoreCase) || x == name);
            return res == null ? null : asm.GetManifestResourceStream(res);
        }
    
        #region expiry and updates

        /// <summary>
        /// True when the software has expired: no expiry date, this PC's clock from the expiry date's
        /// midnight on, or a last date confirmed online on or after it. ExpireCheckResult says which.
        /// </summary>
        public bool CheckExpire()
        {
            Dispaccio d = Dispaccio.Instance;
            EnumExpireCheckResult r = EnumExpireCheckResult.NotExpired;
            if (d.DistributionInUse.ExpireDate == DateTime.MinValue)
                r = EnumExpireCheckResult.NoExpireDate;
            else if (Execution.Environment)
                r = EnumExpireCheckResult.OfflineDate;
            else if (d.UserProfileSettingsInUse.LastOnlineDate?.Date >= Execution.Scadenza)
                r = EnumExpireCheckResult.OnlineDate;
            d.ExpireCheckResult = r;
            return r != EnumExpireCheckResult.NotExpired;
        }

        /// <summary>Days before the expiry date from which the warning is shown.</summary>
        public const int ExpireWarningDays = 30;

        /// <summary>Tells the user how many days are left when the expiry is near and the distribution asks for it.</summary>
        public void CheckExpireWarning()
        {
            Dispaccio d = Dispaccio.Instance;
            int days = (int)(Execution.Scadenza - DateTime.UtcNow.Date).TotalDays;
            if (d.DistributionInUse.EnableExpireWarning && days <= ExpireWarningDays)
                d.CommonUseIntance?.RequestConfirmMSGShow(d.GetTranslation("txt_539").Replace("#1", days.ToString()), 2);
        }

        /// <summary>
        /// Reads the release list of the distribution and records today, as the server dates it, as
        /// the last date confirmed online. Offline-only distributions and those without a list do
        /// nothing. With showNewer, a release newer than this program is announced.
        /// </summary>
        public void CheckUpdateSW(bool showNewer)
        {
            Dispaccio d = Dispaccio.Instance;
            if (d.DistributionInUse.OnlyOffline || string.IsNullOrWhiteSpace(d.DistributionInUse.URLReleaseList))
                return;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(d.DistributionInUse.URLReleaseList);
                req.Timeout = 5000;
                string list;
                DateTime online;
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                {
                    list = sr.ReadToEnd();
                    online = DateTime.TryParse(resp.Headers[HttpResponseHeader.Date], System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.AdjustToUniversal, out DateTime served) ? served : DateTime.UtcNow;
                }
                d.UserProfileSettingsInUse.LastOnlineDate = online.Date;
                d.UserProfileSettingsInUse.Save();
                Version newest = list.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => Version.TryParse(x.Split(';')[0].Trim(), out Version v) ? v : null).Where(x => x != null).OrderBy(x => x).LastOrDefault();
                if (showNewer && newest != null && newest > Assembly.GetEntryAssembly()?.GetName().Version)
                    d.AlertMSGShow(d.GetTranslation("txt_newsw").Replace("#1", newest.ToString()), true);
            }
            catch (Exception e) when (e is WebException || e is UriFormatException || e is NotSupportedException)
            {
                d.WriteErr("CheckUpdateSW: " + e.Message);
            }
        }

        #endregion

        #region firmware

        /// <summary>The newest writable firmware of the family of the one in the unit, or null.</summary>
        public Firmware GetLastFirmwareToWrite()
        {
            Dispaccio d = Dispaccio.Instance;
            string code = d.ViewModelOneInstance?.FirmManager.FirmwareReadCode ?? d.ViewModelOneInstance?.FirmManager.FirmwareInUse?.CodFirmware;
            if (code == null || code.Length < 76)
                return null;
            return d.FirmwarerList.Where(x => x.CodFirmware.Length >= 76 && x.CodFirmware.Substring(12, 64) == code.Substring(12, 64) && !string.IsNullOrEmpty(x.FileData))
                                  .OrderBy(x => x.Date).LastOrDefault();
        }

        /// <summary>The kit the unit is set up with, from its CONFIG_ECU code.</summary>
        public void KitGetFromECU()
        {
            Dispaccio d = Dispaccio.Instance;
            Models.Rt.rtFirmwareManager fm = d.ViewModelOneInstance.FirmManager;
            fm.KitConfigEcu = SELTEFENConvert.ToInt32(d.ViewModelOneInstance.CONFIG_ECU.Value);
            Kit kit = d.Rep.GetAllKits().FirstOrDefault(x => x.ConfigEcu == fm.KitConfigEcu);
            fm.KitCodKit = kit?.CodKit;
            fm.KitVersion = kit?.Description ?? string.Empty;
        }

        /// <summary>The news of a firmware: translation codes separated by ';', one text per line.</summary>
        public string FirmwareNewsToString(string news)
        {
            return string.Join(Environment.NewLine, (news ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                                                                        .Select(x => Dispaccio.Instance.GetTranslation(x.Trim())));
        }

        #endregion

        #region OBD

        /// <summary>The request slot (0..15) whose TABPIDREQOBD_xx asks for pid, or -1.</summary>
        public int OBDPIDIndex(byte pid)
        {
            for (int i = 0; i < 16; i++)
                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("TABPIDREQOBD_" + i.ToString("X2"))?.Value) == pid)
                    return i;
            return -1;
        }

        private const string DtcSystems = "PCBU";

        /// <summary>A trouble code in its two-byte OBD form as text ("P0420"); 0 is no code.</summary>
        public string DecodDTSData(int data)
        {
            if (data <= 0)
                return string.Empty;
            return DtcSystems[(data >> 14) & 3].ToString() + ((data >> 12) & 3) + (data & 0xFFF).ToString("X3");
        }

        /// <summary>The inverse of DecodDTSData; 0 for a text that is not a trouble code.</summary>
        public int EncodeDTSData(string text)
        {
            text = (text ?? string.Empty).Trim().ToUpper();
            if (text.Length != 5 || DtcSystems.IndexOf(text[0]) < 0 || text[1] < '0' || text[1] > '3'
                || !int.TryParse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out int low))
                return 0;
            return (DtcSystems.IndexOf(text[0]) << 14) | ((text[1] - '0') << 12) | low;
        }

        #endregion

        #region utilities

        public void AddColumn(ref DataTable dt, string name, Type type)
        {
            if (!dt.Columns.Contains(name))
                dt.Columns.Add(name, type);
        }

        /// <summary>The values of an enum with their names.</summary>
        public Dictionary<int, string> GetEnumAsDictionary<T>()
        {
            Dictionary<int, string> d = new Dictionary<int, string>();
            foreach (object v in Enum.GetValues(typeof(T)))
                d[Convert.ToInt32(v)] = Enum.GetName(typeof(T), v);
            return d;
        }

        #endregion
    }
}
