/*
 * The map exchanges of the communication engine. A map's cells and axes live in blocks of the unit,
 * named by the map (DefaultBlockName for the cells from OffsetStart, DefaultBlockXName and
 * DefaultBlockYName for the axes from xAxisOffset and yAxisOffset; a block is the Argument of that
 * name). Every request carries the block's code, the offset (2 bytes, little-endian) and the count
 * of bytes, at most MapFrameData, so longer data goes in several frames:
 *   read (CommandRead / ReadAxisX / ReadAxisY): block, offset, count; the reply holds the bytes;
 *   write (CommandWrite / WriteAxisX / WriteAxisY): block, offset, count, the bytes;
 *   erase (CommandErase): block, offset, count; the unit sets the bytes to 0.
 * A result code other than 0 leaves the map as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltefen.Common;
using Seltefen.GestioneDati;
using Seltefen.Models;

namespace Seltefen.Priv
{
    public partial class MotoreComunicazione
    {
        /// <summary>Bytes of map data in one frame.</summary>
        public const int MapFrameData = 128;

        internal void QueueMapOperation(Operation op)
        {
            Enqueue(op);
        }

        /// <summary>Whether an operation of that type on the map (on any map when md is null) waits in the queue.</summary>
        public bool IsQueued(MapsData md, Operation.OpTypeEnum type)
        {
            lock (OperationsToDo)
                return OperationsToDo.Any(x => (md == null || x.Obj == md) && x.OpType == type);
        }

        /// <summary>Reads every map with its axes, as the connection does with the messages.</summary>
        private EnumErrCom ReadMaps()
        {
            foreach (MapsData md in Dispaccio.Instance.ViewModelOneInstance.MapsDataList)
            {
                EnumErrCom ret = RunMap(new Operation(Operation.OpTypeEnum.ReadMapAndAxis, md));
                if (ret != EnumErrCom.OK)
                    return ret;
            }
            return EnumErrCom.OK;
        }

        /// <summary>The maps always polled (LoopType 1) or asked for by a screen (2), each every RepeatRate-th cycle.</summary>
        private EnumErrCom PollMaps()
        {
            foreach (MapsData md in Dispaccio.Instance.ViewModelOneInstance?.MapsDataList ?? new List<MapsData>())
            {
                Map m = md.Map;
                if (!(m.LoopType == 1 || (m.LoopType == 2 && md.Active)) || (m.RepeatRate > 1 && cycle % m.RepeatRate != 0))
                    continue;
                EnumErrCom ret = RunMap(new Operation(Operation.OpTypeEnum.ReadMap, md));
                if (ret != EnumErrCom.OK || !running)
                    return ret;
            }
            return EnumErrCom.OK;
        }

        private EnumErrCom RunMap(Operation op)
        {
            MapsData md = (MapsData)op.Obj;
            Map m = md.Map;
            Operation.OpTypeEnum type = op.OpType;
            EnumErrCom ret = EnumErrCom.OK;
            bool refused = false;
            // One command on a block, skipped once the link failed or the unit refused; true when done.
            bool Step(Command cmd, string block, int offset, byte[] buf, bool write, out byte[] data)
            {
                data = null;
                if (ret != EnumErrCom.OK || refused)
                    return false;
                ret = Block(cmd, block, offset, buf, write, out data, out EnumErrEsitoCmd esito);
                refused = ret == EnumErrCom.OK && esito != EnumErrEsitoCmd.ESITO_OK;
                return ret == EnumErrCom.OK && !refused;
            }

            byte[] read;
            if (type == Operation.OpTypeEnum.ReadMapAndAxis)
            {
                if (Step(m.CommandReadAxisX, m.DefaultBlockXName, m.xAxisOffset, new byte[m.AxisByteLength(true)], false, out read))
                    md.AxisFromUnit(true, read);
                if (Step(m.CommandReadAxisY, m.DefaultBlockYName, m.yAxisOffset, new byte[m.AxisByteLength(false)], false, out read))
                    md.AxisFromUnit(false, read);
            }
            if (type == Operation.OpTypeEnum.RestoreMapAndAxis || type == Operation.OpTypeEnum.RestoreAxis || type == Operation.OpTypeEnum.WriteAxis)
            {
                Step(m.CommandWriteAxisX, m.DefaultBlockXName, m.xAxisOffset, m.AxisBytes(true), true, out read);
                Step(m.CommandWriteAxisY, m.DefaultBlockYName, m.yAxisOffset, m.AxisBytes(false), true, out read);
            }
            if (type == Operation.OpTypeEnum.WriteMap || type == Operation.OpTypeEnum.RestoreMapAndAxis)
            {
                byte[] cells = m.CellBytes(m.dataToUse);
                if (Step(m.CommandWrite, m.DefaultBlockName, m.OffsetStart, cells, true, out read))
                    md.Written(cells);
            }
            if (type == Operation.OpTypeEnum.EraseMap)
                Step(m.CommandErase, m.DefaultBlockName, m.OffsetStart, new byte[m.mapTotalSize], false, out read);
            if ((type == Operation.OpTypeEnum.ReadMapAndAxis || type == Operation.OpTypeEnum.ReadMap || type == Operation.OpTypeEnum.EraseMap)
                && Step(m.CommandRead, m.DefaultBlockName, m.OffsetStart, new byte[m.mapTotalSize], false, out read))
                md.FromUnit(read);
            if (refused)
                Dispaccio.Instance.WriteErr("Map " + m.CodMap + ": the unit refused " + type);
            return ret;
        }

        /// <summary>
        /// One command on a block, frame after frame: with write the bytes of buf go to the unit,
        /// else buf gives the count and data receives the bytes read. The first result code other
        /// than 0 stops it.
        /// </summary>
        private EnumErrCom Block(Command cmd, string block, int offset, byte[] buf, bool write, out byte[] data, out EnumErrEsitoCmd esito)
        {
            data = new byte[buf.Length];
            esito = EnumErrEsitoCmd.ESITO_OK;
            byte code = SELTEFENConvert.StringHexToArrByte(Dispaccio.Instance.Rep.GetAllArguments().First(x => x.CodArgument == block || x.Name == block).EsaCode)[0];
            for (int done = 0; done < buf.Length; done += MapFrameData)
            {
                int n = Math.Min(MapFrameData, buf.Length - done);
                List<byte> payload = new List<byte> { code, (byte)(offset + done), (byte)((offset + done) >> 8), (byte)n };
                if (write)
                    payload.AddRange(Frame.Slice(buf, done, n));
                EnumErrCom ret = Exchange(Frame.Build(Frame.ToUnit, Convert.ToByte(cmd.CommandCode, 16), payload.ToArray()), out byte[] reply);
                if (ret != EnumErrCom.OK)
                    return ret;
                esito = Esito(reply);
                if (esito != EnumErrEsitoCmd.ESITO_OK)
                    return EnumErrCom.OK;
                byte[] got = GetCampoData(reply);
                Array.Copy(got, 0, data, done, Math.Min(n, got.Length));
            }
            return EnumErrCom.OK;
        }
    }
}
