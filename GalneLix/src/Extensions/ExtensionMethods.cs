/*
 * Chainable setters for GiottoColor, byte-swap helpers and file-name helpers that drop or replace
 * characters Path rejects; null strings give null.
 */
using System;
using System.IO;
using System.Windows.Media;

namespace GalneLix.Extensions
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Sets Name and returns the argument so setters can chain, e.g.
        /// color.SetName("a").SetColor(c, b).
        /// </summary>
        public static GiottoColor SetName(this GiottoColor color, string name)
        {
            color.Name = name;
            return color;
        }

        /// <summary>
        /// Stores the colour and its byte form together; the array reference is kept as given.
        /// </summary>
        public static GiottoColor SetColor(this GiottoColor color, System.Windows.Media.Color asColor, byte[] asBytes)
        {
            color.Color = asColor;
            color.RGB = asBytes;
            return color;
        }

        /// <summary>
        /// Same pairing for the 4-bit colour fields.
        /// </summary>
        public static GiottoColor SetColor4Bit(this GiottoColor color, System.Windows.Media.Color asColor, byte[] asBytes)
        {
            color.Color4Bit = asColor;
            color.RGB4Bit = asBytes;
            return color;
        }


        /// <summary>
        /// Maniupla un array di byte per scambiofdue valori da un indice ad un altro.
        /// </summary>
        public static byte[] SwapBytes(this byte[] buf, int i, int j)
        {
            // Swaps in place and returns the same array; when i equals j nothing changes, and an
            // index outside the array throws IndexOutOfRangeException.
            byte tmp = buf[i];
            buf[i] = buf[j];
            buf[j] = tmp;

            return buf;
        }

        public static ushort SwapBytes(this ushort buf)
        {
            // Swaps the high and low byte: 0x1234 becomes 0x3412.
            return (ushort)(((buf >> 8) & 0x00FF) | ((buf << 8) & 0xFF00));
        }

        /// <summary>
        /// Removes invalid filename chars (as defined by GetInvalidFileNameChars()) from a string.
        /// Note: a valid string doesn't imply it is a valid filename (reserved words)!
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>The sanitated filename</returns>
        public static string RemoveInvalidFileNameChars(this string filename)
        {
            // Splitting on invalid characters and concatenating the pieces drops them: "a<b>c"
            // becomes "abc".
            return filename != null ? string.Concat(filename.Split(Path.GetInvalidFileNameChars())) : null;
        }

        public static string ReplaceInvalidFileNameChars(this string filename, string replacement)
        {
            // Each invalid character becomes one replacement, e.g. "a<b" with "_" gives "a_b"; a
            // null replacement removes them.
            return filename != null ? string.Join(replacement ?? string.Empty, filename.Split(Path.GetInvalidFileNameChars())) : null;
        }

        public static bool CheckInvalidFileNameChars(this string filename, string replacement)
        {
            // True when no invalid character is present, and also true for null.
            return filename != null ? filename.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 : true;
        }
    }
}
