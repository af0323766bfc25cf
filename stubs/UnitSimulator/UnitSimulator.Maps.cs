/*
 * STAND-IN for the control unit, its maps: the cells and axes of each map of the firmware sit in
 * the blocks the map names (DefaultBlockName from OffsetStart, DefaultBlockXName / YName from
 * xAxisOffset / yAxisOffset), filled from the data set's DefaultData / DefaultAxisX / DefaultAxisY
 * (zeros without them). A map command carries the block's code, the offset (2 bytes,
 * little-endian) and the count: a read answers the bytes, a write stores the bytes that follow,
 * an erase sets them to 0 and answers Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Repo;

namespace UnitSimulator
{
    public partial class Simulator
    {
        private readonly Dictionary<byte, byte[]> mapBlocks = new Dictionary<byte, byte[]>();
        private readonly Dictionary<string, Map> maps = new Dictionary<string, Map>();
        private readonly Dictionary<string, byte> blockCodes = new Dictionary<string, byte>();
        private readonly HashSet<byte> mapReads = new HashSet<byte>(), mapWrites = new HashSet<byte>(), mapErases = new HashSet<byte>();

        private void LoadMaps(DataRepositoryFile rep, Firmware fw)
        {
            foreach (Argument a in rep.GetAllArguments())
                blockCodes[a.CodArgument] = blockCodes[a.Name] = SELTEFENConvert.StringHexToArrByte(a.EsaCode)[0];
            foreach (Map m in rep.GetMapsByFirmwareID(fw.CodFirmware))
            {
                maps[m.CodMap] = m;
                Place(m.DefaultBlockName, m.OffsetStart, m.xAxisLength * m.yAxisLength, m.DefaultData);
                Place(m.DefaultBlockXName, m.xAxisOffset, m.AxisByteLength(true), m.DefaultAxisX);
                Place(m.DefaultBlockYName, m.yAxisOffset, m.AxisByteLength(false), m.DefaultAxisY);
                foreach (Command c in new[] { m.CommandRead, m.CommandReadAxisX, m.CommandReadAxisY }.Where(x => x != null))
                    mapReads.Add(Convert.ToByte(c.CommandCode, 16));
                foreach (Command c in new[] { m.CommandWrite, m.CommandWriteAxisX, m.CommandWriteAxisY }.Where(x => x != null))
                    mapWrites.Add(Convert.ToByte(c.CommandCode, 16));
                if (m.CommandErase != null)
                    mapErases.Add(Convert.ToByte(m.CommandErase.CommandCode, 16));
            }
        }

        private void Place(string block, int offset, int count, string hex)
        {
            byte code = blockCodes[block];
            if (!mapBlocks.TryGetValue(code, out byte[] b) || b.Length < offset + count)
            {
                byte[] grown = new byte[offset + count];
                if (b != null)
                    Array.Copy(b, grown, b.Length);
                mapBlocks[code] = b = grown;
            }
            byte[] data = SELTEFENConvert.StringHexToArrByte(hex);
            Array.Copy(data, 0, b, offset, Math.Min(count, data.Length));
        }

        /// <summary>The cells of a map as the unit holds them.</summary>
        public byte[] GetMapData(string codMap)
        {
            Map m = maps[codMap];
            lock (mapBlocks)
                return mapBlocks[blockCodes[m.DefaultBlockName]].Skip(m.OffsetStart).Take(m.xAxisLength * m.yAxisLength).ToArray();
        }

        /// <summary>Changes the cells of a map inside the unit, as its own learning would.</summary>
        public void SetMapData(string codMap, byte[] cells)
        {
            Map m = maps[codMap];
            lock (mapBlocks)
                Array.Copy(cells, 0, mapBlocks[blockCodes[m.DefaultBlockName]], m.OffsetStart, cells.Length);
        }

        /// <summary>The reply to a map command, or null when the frame is none.</summary>
        private byte[] AnswerMap(byte cmd, byte[] payload)
        {
            if (payload.Length < 4 || !mapBlocks.TryGetValue(payload[0], out byte[] b))
                return null;
            int offset = payload[1] | payload[2] << 8, count = payload[3];
            lock (mapBlocks)
            {
                if (mapReads.Contains(cmd))
                    return Reply(cmd, 0, b.Skip(offset).Take(count).ToArray());
                if (mapWrites.Contains(cmd))
                {
                    Array.Copy(payload, 4, b, offset, count);
                    return Reply(cmd, 0, new byte[0]);
                }
                if (mapErases.Contains(cmd))
                {
                    if (Result == 0)
                        Array.Clear(b, offset, count);
                    return Reply(cmd, Result, new byte[0]);
                }
            }
            return null;
        }
    }
}
