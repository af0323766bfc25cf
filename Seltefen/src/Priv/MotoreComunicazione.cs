/*
 * The communication engine: the link to the unit, the connection sequence (version read, firmware
 * and mask resolved from the lists, model built, every message read once, then online), a worker
 * thread that runs the queued operations and polls the cyclic messages, the synchronous locking
 * exchanges, and the Bluetooth scan of the end-of-line test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Seltefen.Common;
using Seltefen.GestioneDati;
using Seltefen.Models;
using Seltefen.Models.Rt;

namespace Seltefen.Priv
{
    public class TimerApi
    {
        private readonly Stopwatch sw = Stopwatch.StartNew();

        /// <summary>Milliseconds since the engine started, never going back.</summary>
        public double AbsoluteTimemSec => sw.Elapsed.TotalMilliseconds;
    }

    public partial class MotoreComunicazione : ComunicazioneBT, IDisposable
    {
        private readonly Dictionary<Message, DateTime> lastRead = new Dictionary<Message, DateTime>();
        private Thread worker;
        private volatile bool running;
        private volatile bool polling;
        /// <summary>A stop with the search ends the Connetti in progress.</summary>
        private volatile bool stopConnection;
        /// <summary>Held to go online or to stop, so that a stop never leaves a connection that goes on.</summary>
        private readonly object stateLock = new object();
        private int cycle;

        public MotoreComunicazione()
        {
            OnFinishOttieniLista += (s, e) =>
            {
                if (Dispaccio.Instance.ViewModelOneInstance?.BottoneCollBT.StaPistolando == ViewModelOne.EnumStatoEsecuzioneCollaudo.IN_ESECUZIONE)
                    CollaudaListaDispositivi();
            };
        }

        /// <summary>Operations waiting for the worker, oldest first.</summary>
        public List<Operation> OperationsToDo { get; } = new List<Operation>();

        public TimerApi TimerApi { get; } = new TimerApi();

        private static rtApplicationStatus Status => Dispaccio.Instance.ViewModelOneInstance?.ApplicationStatus;

        private static void SetMode(EnumWorkingMode mode)
        {
            if (Status != null)
                Status.SwWorkingMode = mode;
        }

        /// <summary>The link is open and the unit's model is online.</summary>
        public bool IsConnected => Link.IsOpen && (Status?.SwWorkingMode == EnumWorkingMode.Online || Status?.SwWorkingMode == EnumWorkingMode.WEBRESPONSE || Status?.SwWorkingMode == EnumWorkingMode.ReadingData);

        #region port

        /// <summary>Opens a serial port by name, a Bluetooth unit by address, or the simulated unit by tcp://host:port (or sim://host:port as the simulator).</summary>
        public EnumErrCom ApriPorta(string port)
        {
            try
            {
                lock (LinkLock)
                    Link.Open(port, Dispaccio.Instance.DistributionInUse.BTKeyCode);
                return EnumErrCom.OK;
            }
            catch (Exception e)
            {
                Dispaccio.Instance.WriteErr("ApriPorta " + port + ": " + e.Message);
                Link.Close();
                return EnumErrCom.NOT_OPEN;
            }
        }

        /// <summary>Whether the port is open.</summary>
        public bool PortOpen()
        {
            return Link.IsOpen;
        }

        /// <summary>The port the link was last opened on.</summary>
        public string PortName => Link.PortName;

        public void PortClose()
        {
            lock (LinkLock)
                Link.Close();
        }

        #endregion

        #region connection

        /// <summary>
        /// Connects to the unit on port: reads its version, resolves firmware and mask, builds the
        /// model, reads every message and goes online with polling (WEBRESPONSE when the port is
        /// the simulator's address). False when the unit does not answer, when ComunicationStop(true)
        /// ends it, when its firmware is not in the lists (FirmwareMissed; the port stays open for
        /// the update), or when the unit is locked and its password not given (Dispaccio.ECUAccess):
        /// then the locked unit's data go and the program is back on the offline model.
        /// </summary>
        public bool Connetti(string port)
        {
            Dispaccio d = Dispaccio.Instance;
            ComunicationStop(false);
            stopConnection = false;
            if (d.ViewModelOneInstance == null)
                d.Init();
            SetMode(EnumWorkingMode.InConnection);
            Status.ConnectionStatusString = d.GetTranslation("txt_003") + " : " + port;

            Message vers = d.Rep.GetMessageByID(enumCommandName.CMD_READ_VERS.ToString());
            Superset = d.Rep.GetAllSupersets().FirstOrDefault(x => x.IDSuperset == (vers.IDSuperset ?? 1));
            if (ApriPorta(port) != EnumErrCom.OK || stopConnection)
                return Disconnected(d.GetTranslation("txt_004"));
            if (Exchange(CreateMessageToSend(vers, false), out byte[] reply) != EnumErrCom.OK)
                return Disconnected(d.GetTranslation("txt_004"));

            string code = SELTEFENConvert.ByteArrayToSingleLineString(GetCampoData(reply));
            rtFirmwareManager fm = d.ViewModelOneInstance.FirmManager;
            fm.FirmwareReadCode = code;
            Firmware fw = ResolveFirmware(code);
            fm.FirmwareMissed = fw == null;
            if (fw == null)
            {
                // No release of the lists to compare with: the update is the mandatory one.
                fm.FirmwareLastAvail = null;
                SetMode(EnumWorkingMode.NotWorking);
                Status.ConnectionStatusString = d.GetTranslation("txt_018");
                return false;
            }

            string mask = code.Length > 96 ? Encoding.ASCII.GetString(SELTEFENConvert.StringHexToArrByte(code.Substring(96))).Trim('\0', ' ') : string.Empty;
            Masking mk = d.MaskingList.FirstOrDefault(x => x.TextCode == mask) ?? new Masking { Name = mask, TextCode = mask, NameToUI = mask };
            mk.MaskTextRead = mask;
            mk.ECUName = mk.NameToUI;
            fm.MaskRead = mk;
            fm.FirmwareInUse = fw;
            fm.FirmwareLastAvail = new Shared().GetLastFirmwareToWrite();
            Superset = fw.Superset ?? Superset;

            d.Init();
            SetMode(EnumWorkingMode.ReadingData);
            foreach (Message m in d.MessageList.Where(x => x.CommandRead != null && x.MessageParameters.Count > 0))
                if (ReadMessage(m) != EnumErrCom.OK)
                    return Disconnected(d.GetTranslation("txt_004"));
            if (ReadMaps() != EnumErrCom.OK)
                return Disconnected(d.GetTranslation("txt_004"));
            if (!d.ECUAccess())
            {
                fm.FirmwareInUse = null;
                fm.MaskRead = null;
                d.Init();
                return Disconnected(d.GetTranslation("txt_psw_wrong"));
            }

            lock (stateLock)
            {
                if (stopConnection)
                    return Disconnected(d.GetTranslation("txt_004"));
                SetMode(Link.IsSimulator ? EnumWorkingMode.WEBRESPONSE : EnumWorkingMode.Online);
                StartWorker();
            }
            d.UserProfileSettingsInUse.LastComPort = port;
            d.UserProfileSettingsInUse.Save();
            Status.ConnectionStatusString = mk.ECUName + " " + fm.FirmwareReadVerAndDate;
            return true;
        }

        /// <summary>The firmware whose code the unit's starts with, else the newest of its family not newer than it.</summary>
        private static Firmware ResolveFirmware(string code)
        {
            List<Firmware> list = Dispaccio.Instance.FirmwarerList;
            Firmware fw = list.FirstOrDefault(x => x.CodFirmware.Length >= 92 && code.StartsWith(x.CodFirmware, StringComparison.Ordinal));
            if (fw != null || code.Length < 76)
                return fw;
            int version = SELTEFENConvert.ToInt32(code.Substring(0, 4));
            return list.Where(x => x.CodFirmware.Length >= 76 && x.CodFirmware.Substring(12, 64) == code.Substring(12, 64) && SELTEFENConvert.ToInt32(x.CodFirmware.Substring(0, 4)) <= version)
                       .OrderBy(x => x.CodFirmware.Substring(0, 4)).LastOrDefault();
        }

        /// <summary>The link ends: the program goes on working on the model with no unit (OFF_LINE), with the reason.</summary>
        private bool Disconnected(string why)
        {
            running = false;
            PortClose();
            SetMode(EnumWorkingMode.OFF_LINE);
            if (Status != null)
                Status.ConnectionStatusString = why;
            return false;
        }

        /// <summary>
        /// Stops polling and the worker, and leaves the connected state. withSearch also ends the
        /// connection in progress and closes the port: the program works on the model with no unit
        /// (OFF_LINE) and, unless it was there already, says the unit is not connected.
        /// </summary>
        public void ComunicationStop(bool withSearch)
        {
            Thread w;
            lock (stateLock)
            {
                stopConnection |= withSearch;
                running = false;
                polling = false;
                w = worker;
                worker = null;
            }
            if (w != null && w != Thread.CurrentThread)
                w.Join(2000);
            lock (OperationsToDo)
                OperationsToDo.Clear();
            if (withSearch)
                PortClose();
            if (Status != null && Status.SwWorkingMode != EnumWorkingMode.DEMO && Status.SwWorkingMode != EnumWorkingMode.Offline)
            {
                bool wasOffLine = Status.SwWorkingMode == EnumWorkingMode.OFF_LINE;
                SetMode(withSearch ? EnumWorkingMode.OFF_LINE : EnumWorkingMode.NotWorking);
                if (withSearch && !wasOffLine)
                    Status.ConnectionStatusString = Dispaccio.Instance.GetTranslation("txt_004");
            }
        }

        public void Dispose()
        {
            ComunicationStop(true);
            PortClose();
        }

        public void StartPollingProcess(bool start)
        {
            polling = start;
        }

        /// <summary>Stops polling, whatever the argument; the queued operations still run.</summary>
        public void StopPollingProcess(bool stop)
        {
            polling = false;
        }

        /// <summary>Works without a unit: the model of the chosen firmware (cmd, else the one in use) with every parameter at its default.</summary>
        public void GoDemo(string cmd)
        {
            Dispaccio d = Dispaccio.Instance;
            ComunicationStop(true);
            PortClose();
            if (d.ViewModelOneInstance != null)
                d.ViewModelOneInstance.FirmManager.FirmwareInUse = d.FirmwarerList.FirstOrDefault(x => x.CodFirmware == cmd) ?? d.ViewModelOneInstance.FirmManager.FirmwareInUse;
            d.Init();
            foreach (Message m in d.MessageList)
            {
                byte[] data = new byte[m.LastRead.Length];
                foreach (MessageParameter mp in m.MessageParameters)
                    mp.Encode(data, mp.Parameter.Type == 8 ? (object)mp.Parameter.Default : SELTEFENConvert.ToDouble(mp.Parameter.Default));
                m.LastRead = data;
                d.MessageUpdated(m);
            }
            SetMode(EnumWorkingMode.DEMO);
        }

        #endregion

        #region exchanges

        /// <summary>One request and its reply, with nothing else on the link in between.</summary>
        private EnumErrCom Exchange(byte[] frame, out byte[] reply)
        {
            lock (LinkLock)
            {
                msgToSend = frame;
                EnumErrCom ret = SendAndRecieveMessage();
                reply = msgReceived;
                return ret;
            }
        }

        /// <summary>Reads a message from the unit into its LastRead, holding the link until the data is stored.</summary>
        private EnumErrCom Fetch(Message m)
        {
            lock (LinkLock)
            {
                EnumErrCom ret = Exchange(CreateMessageToSend(m, false), out byte[] reply);
                if (ret == EnumErrCom.OK && Esito(reply) == EnumErrEsitoCmd.ESITO_OK)
                    Store(m, GetCampoData(reply));
                return ret;
            }
        }

        /// <summary>Reads a message from the unit into its LastRead; its parameters notify.</summary>
        private EnumErrCom ReadMessage(Message m)
        {
            byte[] before = m.LastRead;
            EnumErrCom ret = Fetch(m);
            if (m.LastRead != before)
                Dispaccio.Instance.MessageUpdated(m);
            lock (lastRead)
                lastRead[m] = DateTime.UtcNow;
            return ret;
        }

        private static void Store(Message m, byte[] data)
        {
            byte[] buf = new byte[Math.Max(m.LastRead.Length, data.Length)];
            Array.Copy(data, buf, data.Length);
            m.LastRead = buf;
        }

        /// <summary>
        /// Writes values of parameters of one message. Holding the link, the message is read from the
        /// unit, the values go into its data and the block goes back, so that a write changes only
        /// those values; the unit's acknowledgement makes it the message's data.
        /// </summary>
        private EnumErrCom Write(Message m, IEnumerable<KeyValuePair<MessageParameter, object>> values)
        {
            EnumErrCom ret;
            lock (LinkLock)
            {
                ret = m.CommandRead != null ? Fetch(m) : EnumErrCom.OK;
                byte[] data = (byte[])m.LastRead.Clone();
                foreach (KeyValuePair<MessageParameter, object> v in values)
                    v.Key.Encode(data, v.Value);
                byte[] reply = null;
                if (ret == EnumErrCom.OK)
                    ret = Exchange(CreateMessageToSend(m, true, data), out reply);
                if (ret == EnumErrCom.OK && Esito(reply) == EnumErrEsitoCmd.ESITO_OK)
                    Store(m, data);
            }
            Dispaccio.Instance.MessageUpdated(m);
            return ret;
        }

        /// <summary>Writes values of parameters of one message now (wait) or through the queue.</summary>
        public void WriteMessage(Message m, List<KeyValuePair<MessageParameter, object>> values, bool wait)
        {
            if (wait)
                Check(Write(m, values));
            else
                Enqueue(new Operation(Operation.OpTypeEnum.UpdateMessage, m, values));
        }

        /// <summary>Queues a read of a message; wait reads it now.</summary>
        public void RichiestaAggiornamentoMessaggio(object codMessage, bool wait)
        {
            Message m = Dispaccio.Instance.MessageList.FirstOrDefault(x => x.CodMessage == SELTEFENConvert.ToString(codMessage));
            if (m == null)
                return;
            if (wait)
                Check(ReadMessage(m));
            else
                Enqueue(new Operation(Operation.OpTypeEnum.UpdateMessage, m));
        }

        /// <summary>Queues a write of one parameter.</summary>
        public void RichiestaAggiornamentoParametro(object value, string paramName)
        {
            MessageParameter mp = Dispaccio.Instance.GetMessageParameter(paramName);
            if (mp != null)
                Enqueue(new Operation(Operation.OpTypeEnum.UpdateParameter, mp, value));
        }

        /// <summary>
        /// Sends a message outside the polling and waits for the unit's result code: with write,
        /// its write command and data; else its read command, whose reply's data becomes the
        /// message's data, stored before the link is released, unless read is false.
        /// </summary>
        public EnumErrEsitoCmd ExecuteLockingMessage(object codMessage, bool read = true, bool write = false)
        {
            Dispaccio d = Dispaccio.Instance;
            string cod = SELTEFENConvert.ToString(codMessage);
            Message m = d.MessageList.FirstOrDefault(x => x.CodMessage == cod) ?? d.Rep.GetMessageByID(cod);
            EnumErrEsitoCmd esito;
            bool stored;
            lock (LinkLock)
            {
                if (Check(Exchange(CreateMessageToSend(m, write), out byte[] reply)) != EnumErrCom.OK)
                    return EnumErrEsitoCmd.ERR_COM;
                esito = Esito(reply);
                stored = read && !write && esito == EnumErrEsitoCmd.ESITO_OK;
                if (stored)
                    Store(m, GetCampoData(reply));
            }
            if (stored)
                d.MessageUpdated(m);
            return esito;
        }

        /// <summary>Sends a frame already built and waits for the unit's result code.</summary>
        public EnumErrEsitoCmd DirecSendToECU(byte[] frame)
        {
            return Check(Exchange(frame, out byte[] reply)) == EnumErrCom.OK ? Esito(reply) : EnumErrEsitoCmd.ERR_COM;
        }

        /// <summary>A failed exchange while connected means the unit is lost.</summary>
        private EnumErrCom Check(EnumErrCom ret)
        {
            if (ret != EnumErrCom.OK && IsConnected)
            {
                Dispaccio.Instance.WriteErr("Link lost: " + ret);
                Disconnected(Dispaccio.Instance.GetTranslation("txt_004"));
            }
            return ret;
        }

        #endregion

        #region worker

        private void Enqueue(Operation op)
        {
            lock (OperationsToDo)
                OperationsToDo.Add(op);
        }

        private void StartWorker()
        {
            running = true;
            polling = true;
            worker = new Thread(Work) { IsBackground = true, Name = "MotoreComunicazione" };
            worker.Start();
        }

        private void Work()
        {
            while (running && !Dispaccio.Instance.IsDisposing)
            {
                Operation op = null;
                lock (OperationsToDo)
                    if (OperationsToDo.Count > 0)
                        op = OperationsToDo[0];
                EnumErrCom ret = op != null ? Run(op) : polling ? Poll() : EnumErrCom.OK;
                if (op != null)
                    lock (OperationsToDo)
                        OperationsToDo.Remove(op);
                if (Check(ret) != EnumErrCom.OK)
                    return;
                Thread.Sleep(5);
            }
        }

        private EnumErrCom Run(Operation op)
        {
            switch (op.OpType)
            {
                case Operation.OpTypeEnum.UpdateMessage:
                    return op.Param1 is List<KeyValuePair<MessageParameter, object>> values ? Write((Message)op.Obj, values) : ReadMessage((Message)op.Obj);
                case Operation.OpTypeEnum.UpdateParameter:
                    MessageParameter mp = (MessageParameter)op.Obj;
                    return Write(mp.Message, new[] { new KeyValuePair<MessageParameter, object>(mp, op.Param1) });
                case Operation.OpTypeEnum.ReadMapAndAxis: case Operation.OpTypeEnum.ReadMap: case Operation.OpTypeEnum.WriteMap: case Operation.OpTypeEnum.RestoreMapAndAxis: case Operation.OpTypeEnum.RestoreAxis: case Operation.OpTypeEnum.WriteAxis: case Operation.OpTypeEnum.EraseMap:
                    return RunMap(op);
                default:
                    Dispaccio.Instance.WriteErr("Operation not run by the engine: " + op.OpType);
                    return EnumErrCom.OK;
            }
        }

        /// <summary>
        /// One polling cycle: the messages always polled (LoopType 1) or shown on screen (2, 6),
        /// each every RepeatRate-th cycle and no sooner than its Interval, then the maps (PollMaps).
        /// </summary>
        private EnumErrCom Poll()
        {
            cycle++;
            DateTime now = DateTime.UtcNow;
            bool read = false;
            foreach (Message m in Dispaccio.Instance.MessageList.Where(x => (x.LoopType == 1 || x.LoopType == 2 || x.LoopType == 6) && x.CommandRead != null).ToList())
            {
                if (m.RepeatRate > 1 && cycle % m.RepeatRate != 0)
                    continue;
                lock (lastRead)
                    if (lastRead.TryGetValue(m, out DateTime last) && (now - last).TotalMilliseconds < (m.Interval ?? 0))
                        continue;
                EnumErrCom ret = ReadMessage(m);
                if (ret != EnumErrCom.OK || !running)
                    return ret;
                read = true;
            }
            // A cycle that read the unit gives the scope a sample.
            if (read)
                Dispaccio.Instance.ViewModelOneInstance?.Scope.Campiona();
            return PollMaps();
        }

        #endregion

        #region Bluetooth end-of-line test

        /// <summary>Scans for Bluetooth units into the view model's ListaDispositivi, keeping the outcomes of those already tested.</summary>
        public override void OttieniListaDispositivi()
        {
            new Thread(() =>
            {
                List<DispositivoBT> list = Dispaccio.Instance.ViewModelOneInstance.ListaDispositivi;
                try
                {
                    IReadOnlyCollection<BluetoothDeviceInfo> found = new BluetoothClient().DiscoverDevices();
                    list.ForEach(x => x.Presente = false);
                    foreach (BluetoothDeviceInfo di in found)
                    {
                        string mac = di.DeviceAddress.ToString("C");
                        DispositivoBT dsp = list.FirstOrDefault(x => x.MacAddress == mac);
                        if (dsp == null)
                            list.Add(dsp = new DispositivoBT { MacAddress = mac });
                        dsp.Name = di.DeviceName;
                        dsp.Presente = true;
                    }
                }
                catch (Exception e)
                {
                    // No radio, no driver or a failed inquiry: the scan finds nothing.
                    Dispaccio.Instance.WriteErr("Bluetooth: " + e.Message);
                }
                DoOnFinishOttieniListaEvent();
            }) { IsBackground = true }.Start();
        }

        public override void RimuoviDispositivoAppaiato(string macAddress)
        {
            try
            {
                BluetoothSecurity.RemoveDevice(BluetoothAddress.Parse(macAddress));
            }
            catch (Exception e) when (e is PlatformNotSupportedException || e is FormatException)
            {
                Dispaccio.Instance.WriteErr("Bluetooth: " + e.Message);
            }
        }

        #endregion
    }
}
