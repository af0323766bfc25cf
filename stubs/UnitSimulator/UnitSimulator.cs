/*
 * STAND-IN for the control unit (a device outside the program): a simulated unit that answers the
 * unit's frames on a loopback TCP port, from the same data set the program reads. It keeps the
 * bytes of each message of one firmware in memory: the version read answers the firmware code and
 * the mask text, a read answers the message's bytes, a write stores them and acknowledges, and any
 * other command of a message (diagnostics, error erase, SET_VERGINE) answers a result code; the
 * error erase (CMD_ER_INT_ER) also clears the block of the stored errors (that of NUM_ERR), and a
 * write that asks for a fuel switch (FORCE_SWIT_MASK) switches the supply and clears the request.
 * It keeps the maps of the firmware too (UnitSimulator.Maps.cs). Its bootloader takes a firmware image
 * (BOOT_START, BOOT_WRITE, BOOT_END) and, when the image is the FileData of a firmware of the data
 * set and its checksum is right, reports that firmware's code from then on.
 * Its frames are those of the library's Frame (Seltefen.GestioneDati).
 * Usage: UnitSimulator <port> [firmware code] [mask text]
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Seltefen.Common;
using Seltefen.GestioneDati;
using Seltefen.Models;
using Seltefen.Repo;

namespace UnitSimulator
{
    public partial class Simulator
    {
        private class Block
        {
            public Message Message;
            public byte[] Read;
            public byte[] Write;
            public byte[] Data;
        }

        private readonly List<Block> blocks = new List<Block>();
        private readonly Dictionary<string, MessageParameter> parameters = new Dictionary<string, MessageParameter>();
        private readonly Dictionary<byte, Message> bootloader = new Dictionary<byte, Message>();
        private readonly List<Firmware> firmwares;
        private readonly string maskText;
        private byte[] version;
        private readonly byte readVersion;
        private uint imageAddress;
        private byte[] image;
        private TcpListener listener;
        private Thread thread;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        /// <summary>Answers nothing, as a unit switched off.</summary>
        public bool Silent { get; set; }
        /// <summary>Answers with a wrong checksum.</summary>
        public bool CorruptChecksum { get; set; }
        /// <summary>Result code of the commands that are not reads or writes of data (0 = done).</summary>
        public byte Result { get; set; }
        /// <summary>Frames answered so far.</summary>
        public int Answered { get; private set; }
        /// <summary>Milliseconds the unit takes before each answer.</summary>
        public int Delay { get; set; }

        public Simulator(string codFirmware = null, string mask = null)
        {
            DataRepositoryFile rep = new DataRepositoryFile();
            firmwares = rep.GetAllFirmwares().ToList();
            Firmware fw = firmwares.First(x => codFirmware == null || x.CodFirmware == codFirmware);
            maskText = mask ?? rep.GetAllMasking().First(x => x.HardwareId == fw.HardwareId).TextCode;
            ReportFirmware(fw.CodFirmware);
            readVersion = Convert.ToByte(rep.GetMessageByID("CMD_READ_VERS").CommandRead.CommandCode, 16);
            foreach (FirmwareMessage link in rep.GetFirmwareMessagesByFirmwareID(false, fw.CodFirmware))
            {
                Message m = rep.GetMessageByID(link.CodMessage);
                if (m.CodMessage.StartsWith("BOOT_", StringComparison.Ordinal))
                {
                    m.MessageParameters = rep.GetAllMessageParametersByMessageID_LISTFull(m.CodMessage);
                    bootloader[Convert.ToByte(m.CommandWrite.CommandCode, 16)] = m;
                    continue;
                }
                if (m.CommandRead == null || m.CodMessage == "CMD_READ_VERS")
                    continue;
                byte[] args = (m.MessageArguments ?? new List<MessageArgument>()).OrderBy(x => x.Position).SelectMany(x => SELTEFENConvert.StringHexToArrByte(x.Argument.EsaCode)).ToArray();
                List<MessageParameter> mps = rep.GetAllMessageParametersByMessageID_LISTFull(m.CodMessage);
                Block b = new Block
                {
                    Message = m,
                    Read = new[] { Convert.ToByte(m.CommandRead.CommandCode, 16) }.Concat(args).ToArray(),
                    Write = m.CommandWrite == null ? null : new[] { Convert.ToByte(m.CommandWrite.CommandCode, 16) }.Concat(args).ToArray(),
                    Data = new byte[mps.Count > 0 ? mps.Max(x => x.End) : 0]
                };
                foreach (MessageParameter mp in mps)
                {
                    mp.Encode(b.Data, mp.Parameter.Type == 8 ? (object)mp.Parameter.Default : SELTEFENConvert.ToDouble(mp.Parameter.Default));
                    parameters[mp.Parameter.Name] = mp;
                }
                blocks.Add(b);
            }
            LoadMaps(rep, fw);
        }

        /// <summary>A parameter's value as the unit holds it.</summary>
        public object GetValue(string parameterName)
        {
            MessageParameter mp = parameters[parameterName];
            lock (blocks)
                return mp.Decode(blocks.First(x => x.Message.CodMessage == mp.CodMessage).Data);
        }

        /// <summary>Changes a value inside the unit, as the engine running would.</summary>
        public void SetValue(string parameterName, object value)
        {
            MessageParameter mp = parameters[parameterName];
            lock (blocks)
                mp.Encode(blocks.First(x => x.Message.CodMessage == mp.CodMessage).Data, value);
        }

        /// <summary>Reports this firmware code (hex) from now on, as a unit carrying that firmware.</summary>
        public void ReportFirmware(string codFirmware)
        {
            version = SELTEFENConvert.StringHexToArrByte(codFirmware).Concat(Encoding.ASCII.GetBytes(maskText)).ToArray();
        }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "UnitSimulator" };
            thread.Start();
        }

        /// <summary>The port it listens on (useful when started on port 0).</summary>
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>Stops listening and drops the links, as a unit switched off or unplugged.</summary>
        public void Stop()
        {
            listener.Stop();
            lock (clients)
                clients.ForEach(x => x.Close());
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                lock (clients)
                    clients.Add(client);
                new Thread(() => Talk(client)) { IsBackground = true }.Start();
            }
        }

        private void Talk(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream s = client.GetStream())
                    while (true)
                    {
                        byte[] request = ReadFrame(s);
                        if (request == null)
                            return;
                        byte[] reply = Answer(request);
                        if (reply == null || Silent)
                            continue;
                        if (CorruptChecksum)
                            reply[reply.Length - 1] ^= 0xFF;
                        Thread.Sleep(Delay);
                        s.Write(reply, 0, reply.Length);
                        Answered++;
                    }
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException)
            {
                // The engine closed the link, or Stop dropped it.
            }
        }

        private static byte[] ReadFrame(Stream s)
        {
            int start;
            while ((start = s.ReadByte()) != Frame.Start)
                if (start < 0)
                    return null;
            int dest = s.ReadByte(), len = s.ReadByte();
            if (dest < 0 || len < 3)
                return null;
            byte[] f = new byte[len + 2];
            f[0] = Frame.Start;
            f[1] = (byte)dest;
            f[2] = (byte)len;
            for (int n = 3; n < f.Length; n++)
            {
                int b = s.ReadByte();
                if (b < 0)
                    return null;
                f[n] = (byte)b;
            }
            return f;
        }

        /// <summary>The reply to a request, or null for a frame that is not for the unit or is damaged.</summary>
        private byte[] Answer(byte[] f)
        {
            if (f[1] != Frame.ToUnit || !SELTEFENConvert.CheckCheckSum(f))
                return null;
            byte cmd = f[3];
            byte[] payload = Frame.Slice(f, Frame.Header, f.Length - Frame.Header - 1);
            if (cmd == readVersion)
                return Reply(cmd, 0, version);
            if (bootloader.TryGetValue(cmd, out Message boot))
                lock (blocks)
                    return Reply(cmd, Result != 0 ? Result : Flash(boot, payload), new byte[0]);
            lock (blocks)
            {
                Block b = blocks.FirstOrDefault(x => x.Read.SequenceEqual(new[] { cmd }.Concat(payload)));
                if (b != null && Result == 0 && b.Message.CodMessage == "CMD_ER_INT_ER")
                {
                    byte[] errors = blocks.First(x => x.Message.CodMessage == parameters["NUM_ERR"].CodMessage).Data;
                    Array.Clear(errors, 0, errors.Length);
                }
                if (b != null)
                    return Reply(cmd, Result, b.Data);
                b = blocks.FirstOrDefault(x => x.Write != null && x.Write[0] == cmd && payload.Take(x.Write.Length - 1).SequenceEqual(x.Write.Skip(1)));
                if (b != null)
                {
                    byte[] data = payload.Skip(b.Write.Length - 1).ToArray();
                    Array.Copy(data, b.Data, Math.Min(data.Length, b.Data.Length));
                    if (Convert.ToInt32(GetValue("FORCE_SWIT_MASK")) == 1)
                        SwitchFuel();
                    return Reply(cmd, 0, new byte[0]);
                }
            }
            return AnswerMap(cmd, payload) ?? Reply(cmd, 1, new byte[0]);
        }

        /// <summary>
        /// The fuel switch the program asks for (FORCE_SWIT_MASK = 1): the switch state and the supply
        /// state take the other fuel (gas, 3, unless the supply is on gas, then petrol, 0) and the
        /// request is cleared.
        /// </summary>
        private void SwitchFuel()
        {
            int fuel = Convert.ToInt32(GetValue("STATO_ALIM")) == 3 ? 0 : 3;
            SetValue("STATO_COM", fuel);
            SetValue("STATO_ALIM", fuel);
            SetValue("FORCE_SWIT_MASK", 0);
        }

        /// <summary>A bootloader command: 0 when carried out, 1 when refused.</summary>
        private byte Flash(Message boot, byte[] payload)
        {
            Func<string, MessageParameter> field = name => boot.MessageParameters.First(x => x.Parameter.Name == name);
            switch (boot.CodMessage)
            {
                case "BOOT_START":
                    imageAddress = Convert.ToUInt32(field("BOOT_ADDRESS").Decode(payload));
                    image = new byte[Convert.ToInt32(field("BOOT_LENGTH").Decode(payload))];
                    return 0;
                case "BOOT_WRITE":
                    MessageParameter block = field("BOOT_BLOCK");
                    long offset = Convert.ToUInt32(field("BOOT_BLOCK_ADDRESS").Decode(payload)) - (long)imageAddress;
                    if (image == null || offset < 0 || offset >= image.Length || payload.Length < block.End)
                        return 1;
                    Array.Copy(payload, block.Position, image, offset, Math.Min(block.Size, image.Length - offset));
                    return 0;
                default:
                    Firmware fw = firmwares.FirstOrDefault(x => image != null && !string.IsNullOrEmpty(x.FileData) && SELTEFENConvert.StringHexToArrByte(x.FileData).SequenceEqual(image));
                    if (fw == null || SELTEFENConvert.ToInt32(field("BOOT_CHECKSUM").Decode(payload)) != SELTEFENConvert.MakeCkSumXor(image))
                        return 1;
                    ReportFirmware(fw.CodFirmware);
                    image = null;
                    return 0;
            }
        }

        private static byte[] Reply(byte cmd, byte result, byte[] data)
        {
            return Frame.Build(Frame.ToPc, cmd, new[] { result }.Concat(data).ToArray());
        }

        public static void Main(string[] args)
        {
            Simulator sim = new Simulator(args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : null);
            sim.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("Simulated unit on tcp://127.0.0.1:" + sim.Port + " (as the unit) and sim://127.0.0.1:" + sim.Port + " (as the simulator); Ctrl+C stops it");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
