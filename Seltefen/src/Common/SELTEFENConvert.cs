/*
 * Tolerant conversions used by the repository and the program: null, DBNull and empty text give the
 * type's empty value instead of an exception. Also the hex and byte helpers of the frames and of
 * CriptCom, and the XOR checksum of a frame (last byte = XOR of every byte before it).
 */
using System;
using System.Globalization;
using System.Text;

namespace Seltefen.Common
{
    public static class SELTEFENConvert
    {
        private static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value || (value is string s && s.Trim() == string.Empty);
        }

        public static string ToString(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        public static int ToInt32(object value)
        {
            if (IsEmpty(value))
                return 0;
            if (value is string s)
            {
                if (int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                    return i;
                return (int)Math.Round(ToDouble(s));
            }
            try
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }

        public static int? TointNullable(object value)
        {
            if (IsEmpty(value))
                return null;
            return ToInt32(value);
        }

        public static bool ToBoolean(object value)
        {
            if (IsEmpty(value))
                return false;
            if (value is bool b)
                return b;
            if (value is string s)
            {
                if (bool.TryParse(s.Trim(), out b))
                    return b;
                return ToDouble(s) != 0;
            }
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Text in the user's culture first, then in the invariant one.</summary>
        public static double ToDouble(object value)
        {
            if (IsEmpty(value))
                return 0;
            if (value is string s)
            {
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out double d)
                    || double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                return 0;
            }
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>Values stored in the configuration are written with the invariant culture.</summary>
        public static double ToDoubleFromConfig(object value)
        {
            if (IsEmpty(value))
                return 0;
            if (value is string s)
                return double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
            return ToDouble(value);
        }

        public static decimal ToDecimal(object value)
        {
            if (IsEmpty(value))
                return 0;
            if (value is string s)
            {
                if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out decimal d)
                    || decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                return 0;
            }
            try
            {
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }

        public static DateTime ToDateTime(object value)
        {
            if (IsEmpty(value))
                return DateTime.MinValue;
            if (value is DateTime dt)
                return dt;
            if (DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)
                || DateTime.TryParse(value.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                return dt;
            return DateTime.MinValue;
        }

        /// <summary>"0C1F" gives {0x0C, 0x1F}; blanks are skipped, an odd last digit is dropped.</summary>
        public static byte[] StringHexToArrByte(string value)
        {
            string hex = (value ?? string.Empty).Replace(" ", string.Empty).Replace("-", string.Empty).Trim();
            byte[] ret = new byte[hex.Length / 2];
            for (int n = 0; n < ret.Length; n++)
                ret[n] = Convert.ToByte(hex.Substring(n * 2, 2), 16);
            return ret;
        }

        /// <summary>Upper-case hex, no separators.</summary>
        public static string ByteArrayToSingleLineString(byte[] value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in value ?? new byte[0])
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>One byte for each character (Latin-1).</summary>
        public static byte[] StringToByteArray(string value)
        {
            byte[] ret = new byte[(value ?? string.Empty).Length];
            for (int n = 0; n < ret.Length; n++)
                ret[n] = (byte)value[n];
            return ret;
        }

        /// <summary>One character for each byte, the inverse of StringToByteArray.</summary>
        public static string ByteArrayToString(byte[] value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in value ?? new byte[0])
                sb.Append((char)b);
            return sb.ToString();
        }

        /// <summary>XOR of every byte of value.</summary>
        public static byte MakeCkSumXor(byte[] value)
        {
            byte ck = 0;
            foreach (byte b in value ?? new byte[0])
                ck ^= b;
            return ck;
        }

        /// <summary>True when the last byte is the XOR of the bytes before it.</summary>
        public static bool CheckCheckSum(byte[] value)
        {
            if (value == null || value.Length < 2)
                return false;
            byte ck = 0;
            for (int n = 0; n < value.Length - 1; n++)
                ck ^= value[n];
            return ck == value[value.Length - 1];
        }
    }
}
