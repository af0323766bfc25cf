/*
 * One exchange with the unit: a request frame built from a message (its read or write command, its
 * arguments, and the data for a write), sent on the link, and the reply frame read back within the
 * timings of the firmware's superset, retried up to its error limits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Seltefen.Common;
using Seltefen.DataAccess;
using Seltefen.GestioneDati;
using Seltefen.Models;

namespace Seltefen.Priv
{
    public enum EnumErrCom
    {
        OK = 0,
        /// <summary>The reply is shorter or longer than its length byte says, or is not a reply.</summary>
        NBYTE = 1,
        TIMEOUT = 2,
        CHECKSUM = 3,
        NOT_OPEN = 4
    }

    public abstract class ComunicationBase
    {
        protected readonly UnitLink Link = new UnitLink();
        /// <summary>Held for each exchange, so that one frame at a time is on the link.</summary>
        protected readonly object LinkLock = new object();

        protected byte[] msgToSend { get; set; }
        protected byte[] msgReceived { get; set; }

        /// <summary>The timings and error limits in force (the firmware's superset).</summary>
        public Superset Superset { get; set; }

        private static int ValueOr(int? value, int fallback)
        {
            return value > 0 ? value.Value : fallback;
        }

        /// <summary>Bytes of a message's data block.</summary>
        public static int DataLength(Message m)
        {
            return m.MessageParameters?.Count > 0 ? m.MessageParameters.Max(x => x.End) : 0;
        }

        /// <summary>The request for a message: its read command, or its write command with data (LastRead when null).</summary>
        protected byte[] CreateMessageToSend(Message message, bool write, byte[] data = null)
        {
            Command cmd = write ? message.CommandWrite : message.CommandRead;
            List<byte> payload = new List<byte>();
            foreach (MessageArgument a in (message.MessageArguments ?? new List<MessageArgument>()).OrderBy(x => x.Position))
                payload.AddRange(SELTEFENConvert.StringHexToArrByte(a.Argument?.EsaCode));
            if (write)
                payload.AddRange(Frame.Slice(data ?? message.LastRead, 0, DataLength(message)));
            return Frame.Build(Frame.ToUnit, Convert.ToByte(cmd.CommandCode, 16), payload.ToArray());
        }

        /// <summary>The data of a reply, after its result code.</summary>
        protected byte[] GetCampoData(byte[] msg)
        {
            return Frame.Slice(msg, Frame.Header + 1, msg.Length - Frame.Header - 2);
        }

        /// <summary>The result code of a reply.</summary>
        protected static EnumErrEsitoCmd Esito(byte[] reply)
        {
            return (EnumErrEsitoCmd)reply[Frame.Header];
        }

        /// <summary>
        /// Sends msgToSend and reads the reply into msgReceived, retrying within the superset's limits;
        /// each frame sent and received goes into the log (rxtx.txt). A link that fails (a unit gone,
        /// a USB adapter unplugged) gives NOT_OPEN.
        /// </summary>
        protected EnumErrCom SendAndRecieveMessage()
        {
            if (!Link.IsOpen)
                return EnumErrCom.NOT_OPEN;
            int errCk = 0, errTout = 0;
            while (true)
            {
                EnumErrCom ret;
                lock (LinkLock)
                {
                    try
                    {
                        Link.Discard();
                        Link.Write(msgToSend);
                        Dispaccio.Instance.WriteErr(SELTEFENConvert.ByteArrayToSingleLineString(msgToSend), "TX");
                        ret = ReadReply();
                    }
                    catch (Exception e) when (e is IOException || e is InvalidOperationException || e is SocketException)
                    {
                        Dispaccio.Instance.WriteErr("Link: " + e.Message);
                        return EnumErrCom.NOT_OPEN;
                    }
                    Thread.Sleep(ValueOr(Superset?.tUendTx, 5));
                }
                if (ret == EnumErrCom.OK || ret == EnumErrCom.NOT_OPEN)
                    return ret;
                if (ret == EnumErrCom.TIMEOUT ? ++errTout >= ValueOr(Superset?.nErrTout, 3) : ++errCk >= ValueOr(Superset?.nErrCK, 3))
                    return ret;
            }
        }

        private EnumErrCom ReadReply()
        {
            Stopwatch sw = Stopwatch.StartNew();
            int glb = ValueOr(Superset?.tUGlb, 1000), ib = ValueOr(Superset?.tiB, 5);
            int b = Link.ReadByte(ValueOr(Superset?.tUHd, 200));
            while (b >= 0 && b != Frame.Start && sw.ElapsedMilliseconds < glb)
                b = Link.ReadByte(ib);
            if (b != Frame.Start)
                return EnumErrCom.TIMEOUT;
            List<byte> f = new List<byte> { Frame.Start };
            while (f.Count < 3 || f.Count < f[2] + 2)
            {
                b = Link.ReadByte(ib);
                if (b < 0 || sw.ElapsedMilliseconds > glb)
                    return f.Count < 3 ? EnumErrCom.TIMEOUT : EnumErrCom.NBYTE;
                f.Add((byte)b);
            }
            msgReceived = f.ToArray();
            Dispaccio.Instance.WriteErr(SELTEFENConvert.ByteArrayToSingleLineString(msgReceived), "RX");
            if (!SELTEFENConvert.CheckCheckSum(msgReceived))
                return EnumErrCom.CHECKSUM;
            if (msgReceived[1] != Frame.ToPc || msgReceived.Length < Frame.Header + 2 || msgReceived[3] != msgToSend[3])
                return EnumErrCom.NBYTE;
            return EnumErrCom.OK;
        }
    }
}
