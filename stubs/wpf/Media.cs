// Stand-in for WPF's PresentationCore (System.Windows.Media) under Mono, which has no WPF: a colour
// with its "#AARRGGBB" text form, the named colours the lighting code uses, the converters from
// that text to a colour and to a solid brush, and the image base type. Nothing here draws.
using System;
using System.ComponentModel;
using System.Globalization;

namespace System.Windows.Media
{
    public struct Color : IEquatable<Color>
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return FromArgb(255, r, g, b);
        }

        public bool Equals(Color other)
        {
            return A == other.A && R == other.R && G == other.G && B == other.B;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public static bool operator ==(Color left, Color right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Color left, Color right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromRgb(0, 0, 0); } }
        public static Color Gray { get { return Color.FromRgb(0x80, 0x80, 0x80); } }
        public static Color Transparent { get { return Color.FromArgb(0, 0xFF, 0xFF, 0xFF); } }
        public static Color White { get { return Color.FromRgb(0xFF, 0xFF, 0xFF); } }
        public static Color WhiteSmoke { get { return Color.FromRgb(0xF5, 0xF5, 0xF5); } }
    }

    public class ColorConverter
    {
        /// <summary>"#AARRGGBB" or "#RRGGBB"; other text throws FormatException.</summary>
        public static object ConvertFromString(string value)
        {
            string hex = (value ?? "").Trim();
            uint argb;
            if (!hex.StartsWith("#") || (hex.Length != 9 && hex.Length != 7)
                || !uint.TryParse(hex.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
                throw new FormatException("Token is not valid: " + value);
            if (hex.Length == 7)
                argb |= 0xFF000000;
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }

    public abstract class ImageSource
    {
    }

    public abstract class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override string ToString()
        {
            return Color.ToString();
        }
    }

    /// <summary>A colour's text ("#AARRGGBB", "#RRGGBB") to a solid brush.</summary>
    public sealed class BrushConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            return text == null ? base.ConvertFrom(context, culture, value) : new SolidColorBrush((Color)ColorConverter.ConvertFromString(text));
        }
    }
}
