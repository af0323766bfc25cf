/*
 * The frame of the unit's protocol:
 *   request: 0x41, destination 0x02, LEN, command, arguments and data, XOR of all the bytes before it;
 *   reply:   0x41, destination 0x01, LEN, command, result code (0 = done), data, XOR.
 * LEN is the frame's length less 2.
 */
using System;
using Seltefen.Common;

namespace Seltefen.GestioneDati
{
    public static class Frame
    {
        public const byte Start = 0x41;
        public const byte ToUnit = 0x02;
        public const byte ToPc = 0x01;
        /// <summary>Bytes before the payload.</summary>
        public const int Header = 4;

        public static byte[] Build(byte destination, byte command, byte[] payload)
        {
            byte[] f = new byte[Header + payload.Length + 1];
            f[0] = Start;
            f[1] = destination;
            f[2] = (byte)(f.Length - 2);
            f[3] = command;
            Array.Copy(payload, 0, f, Header, payload.Length);
            f[f.Length - 1] = SELTEFENConvert.MakeCkSumXor(Slice(f, 0, f.Length - 1));
            return f;
        }

        /// <summary>The bytes of frame from start, count of them.</summary>
        public static byte[] Slice(byte[] frame, int start, int count)
        {
            byte[] r = new byte[Math.Max(0, count)];
            Array.Copy(frame, start, r, 0, r.Length);
            return r;
        }
    }
}
