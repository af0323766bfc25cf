/*
 * A colour of the round switch's LEDs: the colour as picked (Color, RGB bytes) and as the switch
 * shows it, with 4 bits per component (Color4Bit, RGB4Bit components 0..15). The switch's
 * configuration word holds the three 4-bit components as 0x0RGB.
 */
using System;
using System.Windows.Media;
using GalneLix.Extensions;

namespace GalneLix
{
    public class GiottoColor
    {
        public string Name { get; set; }
        public Color Color { get; set; }
        public byte[] RGB { get; set; }
        public Color Color4Bit { get; set; }
        public byte[] RGB4Bit { get; set; }

        public static GiottoColor InstantiateFromColor(Color color)
        {
            // A component becomes the nearest of the 16 levels 0, 17, ... 255.
            byte[] rgb4 = { To4Bit(color.R), To4Bit(color.G), To4Bit(color.B) };
            return new GiottoColor()
                .SetColor(color, new[] { color.R, color.G, color.B })
                .SetColor4Bit(From4Bit(rgb4), rgb4);
        }

        public static GiottoColor InstantiateFromRGB(int r, int g, int b)
        {
            return InstantiateFromColor(Color.FromRgb((byte)r, (byte)g, (byte)b));
        }

        /// <summary>The colour of a configuration word 0x0RGB.</summary>
        public static GiottoColor InstantiateFromRGB4Bit(ushort word)
        {
            byte[] rgb4 = { (byte)((word >> 8) & 0x0F), (byte)((word >> 4) & 0x0F), (byte)(word & 0x0F) };
            Color c = From4Bit(rgb4);
            return new GiottoColor()
                .SetColor(c, new[] { c.R, c.G, c.B })
                .SetColor4Bit(c, rgb4);
        }

        private static byte To4Bit(byte component)
        {
            return (byte)Math.Round(component / 17.0);
        }

        private static Color From4Bit(byte[] rgb4)
        {
            return Color.FromRgb((byte)(rgb4[0] * 17), (byte)(rgb4[1] * 17), (byte)(rgb4[2] * 17));
        }
    }
}
