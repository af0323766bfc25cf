/*
 * Where a parameter lives: its message and its position in the message's data block. The value is
 * decoded from Message.LastRead by the parameter's type (EnumParameterTypes):
 * 1 UINT8, 2 INT8, 3 UINT16, 4 INT16, 5 UINT32, 6 INT32 (little-endian, Position = byte offset),
 * 7 BIT (Position = byte offset * 8 + bit), 8 ASCII text of MaxValue bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Seltefen.Common;

namespace Seltefen.Models
{
    public class MessageParameter
    {
        private readonly List<IObserver> observers = new List<IObserver>();
        private object lastNotified;

        public string CodMessage { get; set; }
        public string CodParameter { get; set; }
        public Message Message { get; set; }
        public Parameter Parameter { get; set; }
        public int Position { get; set; }

        /// <summary>Raised when the decoded value changes, or on a forced change event.</summary>
        internal event EventHandler Changed;

        /// <summary>Raised on every reading of the message's data, whether the value changed or not.</summary>
        internal event EventHandler Read;

        /// <summary>Bytes taken in the data block.</summary>
        public int Size
        {
            get
            {
                switch (Parameter?.Type)
                {
                    case 3: case 4: return 2;
                    case 5: case 6: return 4;
                    case 8: return Parameter.MaxValue ?? 1;
                    default: return 1;
                }
            }
        }

        /// <summary>First byte after this parameter in the data block.</summary>
        public int End => (Parameter?.Type == 7 ? Position / 8 : Position) + Size;

        public object Decode(byte[] buf)
        {
            buf = buf ?? new byte[0];
            int p = Parameter?.Type == 7 ? Position / 8 : Position;
            if (p < 0 || p + Size > buf.Length)
                return null;
            switch (Parameter?.Type)
            {
                case 2: return (int)(sbyte)buf[p];
                case 3: return (int)BitConverter.ToUInt16(buf, p);
                case 4: return (int)BitConverter.ToInt16(buf, p);
                case 5: return BitConverter.ToUInt32(buf, p);
                case 6: return BitConverter.ToInt32(buf, p);
                case 7: return (byte)((buf[p] >> (Position % 8)) & 1);
                case 8: return Encoding.ASCII.GetString(buf, p, Size).TrimEnd('\0', ' ');
                default: return buf[p];
            }
        }

        /// <summary>Writes value into buf at this parameter's place, in its type.</summary>
        public void Encode(byte[] buf, object value)
        {
            int p = Parameter?.Type == 7 ? Position / 8 : Position;
            if (Parameter?.Type == 8)
            {
                byte[] txt = Encoding.ASCII.GetBytes(SELTEFENConvert.ToString(value).PadRight(Size, ' '));
                Array.Copy(txt, 0, buf, p, Size);
                return;
            }
            long v = value is bool b ? (b ? 1 : 0) : value is Enum ? Convert.ToInt64(value) : (long)Math.Round(SELTEFENConvert.ToDouble(value));
            if (Parameter?.Type == 7)
            {
                buf[p] = (byte)(v != 0 ? buf[p] | (1 << (Position % 8)) : buf[p] & ~(1 << (Position % 8)));
                return;
            }
            for (int n = 0; n < Size; n++)
                buf[p + n] = (byte)(v >> (8 * n));
        }

        /// <summary>The value in the message's last read data.</summary>
        public object Value => Decode(Message?.LastRead);

        public void Subscribe(IObserver observer)
        {
            lock (observers)
                if (!observers.Contains(observer))
                    observers.Add(observer);
        }

        /// <summary>A reading of the message's data: notifies the observers when the value changed since the last event, or always when forced.</summary>
        public void DoChangeEvent(bool force = false)
        {
            if (!force)
                Read?.Invoke(this, EventArgs.Empty);
            object v = Value;
            if (!force && Equals(v, lastNotified))
                return;
            lastNotified = v;
            Changed?.Invoke(this, EventArgs.Empty);
            IObserver[] list;
            lock (observers)
                list = observers.ToArray();
            foreach (IObserver o in list)
                o.ForceUPropertyChangedEvent();
        }
    }

}

namespace Seltefen
{
    using Seltefen.Models;

    public static class MessageParameterExtension
    {
        /// <summary>False for a lookup that found no parameter.</summary>
        public static bool Exist(this MessageParameter mp)
        {
            return mp != null;
        }
    }
}
