/*
 * The library's single point of access. At the first use it loads the configuration database, the
 * distribution, the folders, the user profile, the languages and the lists that do not depend on
 * the firmware. Init builds the model of the firmware in use: its messages and parameters, the
 * view model and the write batch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using Seltefen.Common;
using Seltefen.Interface;
using Seltefen.Models;
using Seltefen.Models.Rt;
using Seltefen.Repo;

namespace Seltefen.Priv
{
    public class Dispaccio
    {
        private static readonly object instanceLock = new object();
        private static Dispaccio instance;
        private static volatile bool ready;
        private readonly object initLock = new object();
        private readonly object errLock = new object();
        private Dictionary<string, string> translations = new Dictionary<string, string>();

        public static Dispaccio Instance
        {
            get
            {
                if (!ready)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new Dispaccio();
                            instance.Bootstrap();
                            ready = true;
                        }
                    }
                }
                return instance;
            }
        }

        private Dispaccio()
        {
        }

        private void Bootstrap()
        {
            Rep = new DataRepositoryFile();
            DistributionInUse = Rep.GetDistributionByID(string.Empty);
            string cod = "#" + DistributionInUse.CodDistribution + "#";
            Folders = new Folders(DistributionInUse.FolderData);
            UserProfileSettingsInUse = UserProfile.Load(Folders.FileUserProfile);
            DictionarList = Rep.GetAllDictionars().Where(x => x.DistributionsCodList.Contains(cod)).ToList();
            LoadTranslations(UserProfileSettingsInUse.CodDictionar);
            FirmwarerList = Rep.GetAllFirmwares().ToList();
            MaskingList = Rep.GetAllMasking().Where(x => DistributionInUse.HasAllMaskings || x.DistributionsCodList.Contains(cod)).ToList();
            DistributionFunctionList = Rep.GetAllDistributionFunctions(DistributionInUse.CodDistribution).ToList();
            DistributionComponentUIList = Rep.GetAllDistributionComponentUIs(DistributionInUse.CodDistribution).ToList();
            PressureSensorList = Rep.GetAllPressureSensors().Where(x => x.DistributionsCodList.Contains(cod)).ToList();
            UID_PC = MakeUidPc();
            Plist = new Plist();
            MotoreComunicazione = new MotoreComunicazione();
        }

        #region bootstrap data

        public IDataRepository Rep { get; set; }
        public Distribution DistributionInUse { get; set; }
        public Folders Folders { get; set; }
        public UserProfile UserProfileSettingsInUse { get; set; }
        public List<Dictionar> DictionarList { get; set; }
        public Dictionar DictionarInUse { get; set; }
        public List<Firmware> FirmwarerList { get; set; }
        public List<Masking> MaskingList { get; set; }
        public List<DistributionFunction> DistributionFunctionList { get; set; }
        public List<DistributionComponentUI> DistributionComponentUIList { get; set; }
        public List<PressureSensor> PressureSensorList { get; set; }
        public List<PanelInfo> PanelInfoList { get; set; } = new List<PanelInfo>();

        /// <summary>This PC's identifier: 32 upper-case hex digits, stable for the machine.</summary>
        public string UID_PC { get; set; }

        /// <summary>The bridge to the user interface, set by the program.</summary>
        public CommonUse CommonUseIntance { get; set; }

        /// <summary>Set while the program closes.</summary>
        public bool IsDisposing { get; set; }

        #endregion

        #region licence, expiry and passwords

        public bool HasValidLicense { get; set; }
        public DateTime LicenseExpireDate { get; set; }
        public EnumExpireCheckResult ExpireCheckResult { get; set; }

        /// <summary>Attempts left at the unit's password prompt.</summary>
        public int passwordTry { get; set; }
        public bool passwordOK { get; set; }

        /// <summary>True when pw is the lock password stored in the unit (PWDBLOCCOECU_P0..P7).</summary>
        public bool PasswordECUVerifyAccess(string pw)
        {
            byte[] typed = SELTEFENConvert.StringToByteArray(pw ?? string.Empty);
            if (ViewModelOneInstance == null || typed.Length != 8)
                return false;
            for (int i = 0; i < 8; i++)
            {
                Parametro p = ViewModelOneInstance.GetParametroByName("PWDBLOCCOECU_P" + i);
                if (p == null || SELTEFENConvert.ToInt32(p.Value) != typed[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The gate of a unit locked by its password (PWDBLOCCOECU_ABIL = 1): the program's password
        /// window (PasswordVerification, FUNC VerPsw) decides passwordOK, with 3 tries at each
        /// connection. True when the unit is not locked, when its password was given, or when a
        /// distribution with a read-only level let the user in at it once the tries ran out.
        /// </summary>
        public bool ECUAccess()
        {
            passwordOK = ViewModelOneInstance?.GetParametroByName(ParametersNameList.PWDBLOCCOECU_ABIL.ToString())?.ValueDouble != 1;
            passwordTry = 3;
            if (!passwordOK)
                CommonUseIntance?.OpenFormDialog("PasswordVerification");
            return passwordOK || (DistributionInUse.NoPasswordLevel && ViewModelOneInstance.ApplicationStatus.UserLevel == EnumUserLevel.NoPassword);
        }

        #endregion

        #region model of the firmware in use

        public event EventHandler AfterParametersInit;

        public ViewModelOne ViewModelOneInstance { get; set; }
        public MotoreComunicazione MotoreComunicazione { get; set; }
        public Plist Plist { get; set; }
        public List<Message> MessageList { get; set; } = new List<Message>();
        public List<MessageParameter> MessageParameterList { get; set; } = new List<MessageParameter>();
        public List<Parameter> ParameterList { get; set; } = new List<Parameter>();
        public List<Map> Maps { get; set; } = new List<Map>();
        public List<PidParameter> PidParameterList { get; set; } = new List<PidParameter>();
        /// <summary>PIDs the car supports, as two hex digits ("0C").</summary>
        public List<string> PidSupportedList { get; set; } = new List<string>();

        /// <summary>
        /// Builds the model of the firmware in use: the one the connection or a loaded file set, else
        /// the offline one (the firmware of the distribution's offline hardware).
        /// </summary>
        public void Init()
        {
            lock (initLock)
            {
                Firmware fw = ViewModelOneInstance?.FirmManager.FirmwareInUse
                    ?? FirmwarerList.FirstOrDefault(x => x.HardwareId == DistributionInUse.OfflineHardwareId)
                    ?? FirmwarerList.FirstOrDefault();
                string cod = fw?.CodFirmware ?? string.Empty;

                List<Message> messages = new List<Message>();
                List<MessageParameter> links = new List<MessageParameter>();
                foreach (FirmwareMessage fm in Rep.GetFirmwareMessagesByFirmwareID(false, cod))
                {
                    Message m = Rep.GetMessageByID(fm.CodMessage);
                    m.LastRead = new byte[128];
                    m.MessageParameters = Rep.GetAllMessageParametersByMessageID_LISTFull(m.CodMessage);
                    m.MessageParameters.ForEach(x => x.Message = m);
                    links.AddRange(m.MessageParameters);
                    messages.Add(m);
                }
                MessageList = messages;
                MessageParameterList = links;
                ParameterList = Rep.GetAllParameters().ToList();
                Maps = Rep.GetMapsByFirmwareID(cod).ToList();
                PidParameterList = Rep.GetAllPidParameters().ToList();
                PidSupportedList = new List<string>();

                ViewModelOne vm = new ViewModelOne(ViewModelOneInstance, links, Rep.GetAllParameterValues(DistributionInUse.CodDistribution).ToList(),
                    Rep.GetAllMeasures().ToList(), Rep.GetAllParameterDistributionMeasures().ToList());
                vm.FirmManager.FirmwareInUse = fw;
                vm.ApplicationStatus.PCCode = UID_PC;
                ViewModelOneInstance = vm;
                Plist = new Plist();
                UpdatePidParameterListMonitored();
                vm.CreateMapsData();
                vm.CreateComputed();
                vm.FirmManager.Init();
                vm.InitEnded = true;
            }
            AfterParametersInit?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The link of the parameter of that name, or null.</summary>
        public MessageParameter GetMessageParameter(string parameterName)
        {
            return MessageParameterList.FirstOrDefault(x => x.Parameter?.Name == parameterName);
        }

        /// <summary>A message's data changed: its parameters notify what changed.</summary>
        public void MessageUpdated(Message m)
        {
            foreach (MessageParameter mp in m.MessageParameters ?? new List<MessageParameter>())
                mp.DoChangeEvent();
            if (m.MessageParameters?.Any(x => x.Parameter.Name == "OBDPIDSUPP_00_A" || x.Parameter.Name == "VALFRZOBD_00_A" || x.Parameter.Name == "TABPIDREQOBD_00") == true)
                UpdateOBDTester();
        }

        /// <summary>
        /// What the unit read from the car for the OBD tester: the PIDs the car supports (its answers
        /// to PIDs 00, 20 and 40 in OBDPIDSUPP_nn_A..D, the highest bit of A being PID nn+1), its
        /// identification (OBDVIN_01..06) and its freeze frame of the PIDs of the request slots
        /// (VALFRZOBD_xx_A..D for the PID of TABPIDREQOBD_xx), decoded into FreezeValue.
        /// </summary>
        private void UpdateOBDTester()
        {
            ViewModelOne vm = ViewModelOneInstance;
            if (vm == null)
                return;
            List<string> supported = new List<string>();
            foreach (int first in new[] { 0x00, 0x20, 0x40 })
                for (int i = 0; i < 32; i++)
                    if ((SELTEFENConvert.ToInt32(vm.GetParametroByName("OBDPIDSUPP_" + first.ToString("X2") + "_" + (char)('A' + i / 8))?.Value) & (0x80 >> (i % 8))) != 0)
                        supported.Add((first + i + 1).ToString("X2"));
            PidSupportedList = supported;
            for (int i = 1; i <= 6; i++)
                typeof(rtApplicationStatus).GetProperty("OBDVIN_0" + i).SetValue(vm.ApplicationStatus, SELTEFENConvert.ToString(vm.GetParametroByName("OBDVIN_0" + i)?.Value));
            for (int slot = 0; slot < 16; slot++)
            {
                string xx = slot.ToString("X2");
                string pid = SELTEFENConvert.ToInt32(vm.GetParametroByName("TABPIDREQOBD_" + xx)?.Value).ToString("X2");
                byte[] frame = "ABCD".Select(c => (byte)SELTEFENConvert.ToInt32(vm.GetParametroByName("VALFRZOBD_" + xx + "_" + c)?.Value)).ToArray();
                foreach (PidParameter p in PidParameterList.Where(x => pid != "00" && x.PID == pid))
                    p.CalcValue(frame, true);
            }
        }

        /// <summary>The unit has 16 request slots for monitored PIDs (TABPIDREQOBD_00..0F).</summary>
        public bool CanAddPIDToMonitoredList(string pid)
        {
            List<string> selected = PidParameterList.Where(x => x.IsSelected).Select(x => x.PID).Distinct().ToList();
            return selected.Contains(pid) || selected.Count < 16;
        }

        /// <summary>
        /// Marks the PIDs selected in the profile and writes them into the unit's request slots,
        /// the unused slots to 0.
        /// </summary>
        public void UpdatePidParameterListMonitored()
        {
            string list = UserProfileSettingsInUse.CodPidParameterSelectedList ?? string.Empty;
            foreach (PidParameter p in PidParameterList)
                p.IsSelected = p.FixedSelection || list.Contains("," + p.CodPidParameter + ",");
            List<string> pids = PidParameterList.Where(x => x.IsSelected).Select(x => x.PID).Distinct().Take(16).ToList();
            if (GetMessageParameter("TABPIDREQOBD_00") == null)
                return;
            for (int i = 0; i < 16; i++)
                Plist.Add("TABPIDREQOBD_" + i.ToString("X2"), i < pids.Count ? Convert.ToByte(pids[i], 16) : (byte)0);
            Plist.Execute();
        }

        #endregion

        #region translations

        /// <summary>Loads the texts of a language of this distribution (the first one when cod is not one of them).</summary>
        public void LoadTranslations(string codDictionar)
        {
            DictionarInUse = DictionarList.FirstOrDefault(x => x.CodDictionar == codDictionar) ?? DictionarList.FirstOrDefault() ?? new Dictionar { CodDictionar = codDictionar };
            Dictionary<string, string> t = new Dictionary<string, string>();
            foreach (Translation tr in Rep.GetAllTranslations(DictionarInUse.CodDictionar ?? string.Empty))
                t[tr.CodTranslation] = tr.Text;
            translations = t;
            if (codDictionar != null && UserProfileSettingsInUse.CodDictionar != DictionarInUse.CodDictionar)
            {
                UserProfileSettingsInUse.CodDictionar = DictionarInUse.CodDictionar;
                UserProfileSettingsInUse.Save();
            }
        }

        /// <summary>The text of code in the language in use, or the code itself when it has none.</summary>
        public string GetTranslation(string code)
        {
            if (string.IsNullOrEmpty(code))
                return string.Empty;
            return translations.TryGetValue(code, out string text) ? text : code;
        }

        #endregion

        #region services

        public void CreatePath()
        {
            Folders.CreatePath();
        }

        /// <summary>Appends a time-stamped line to the log, marked with its kind (ERR; TX and RX for the frames of the link; VIEW for a screen opened).</summary>
        public void WriteErr(string text, string kind = "ERR")
        {
            lock (errLock)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Folders.FileLog));
                    File.AppendAllText(Folders.FileLog, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + kind + " " + text + Environment.NewLine);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // A file held by another program, or not writable, loses the line; the program goes on.
                }
            }
        }

        public void AlertMSGShow(string text, bool closeButton)
        {
            CommonUseIntance?.AlertMSGShow(text, closeButton);
        }

        /// <summary>Records the layout of a panel.</summary>
        public void PanelToRefresh(string panelName, double height, double width, bool cockpitVisible)
        {
            lock (PanelInfoList)
            {
                PanelInfo pi = PanelInfoList.FirstOrDefault(x => x.PanelName == panelName);
                if (pi == null)
                    PanelInfoList.Add(pi = new PanelInfo { PanelName = panelName });
                pi.Height = height;
                pi.Width = width;
                pi.CockpitVisible = cockpitVisible;
            }
        }

        private static string MakeUidPc()
        {
            string id = Environment.MachineName;
            try
            {
                id += MachineUuid();
            }
            catch (Exception)
            {
                // Without WMI the machine name alone identifies the PC.
            }
            using (MD5 md5 = MD5.Create())
                return SELTEFENConvert.ByteArrayToSingleLineString(md5.ComputeHash(Encoding.UTF8.GetBytes(id)));
        }

        private static string MachineUuid()
        {
            string uuid = string.Empty;
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct"))
                foreach (ManagementBaseObject mo in mos.Get())
                    uuid += mo["UUID"];
            return uuid;
        }

        #endregion
    }
}
