// Stand-in for Codify.Common.Utility.Colour (Codify's library is not served by any registry).
namespace Codify.Common.Utility.Colour;

using System.Globalization;

/// <summary>A colour with alpha; <see cref="ToString"/> gives CSS text such as "rgba(255, 0, 0, 1)".</summary>
public readonly record struct RgbaColour(byte R, byte G, byte B, double A = 1)
{
    public static RgbaColour Red => new(255, 0, 0);
    public static RgbaColour Green => new(0, 128, 0);
    public static RgbaColour Blue => new(0, 0, 255);
    public static RgbaColour White => new(255, 255, 255);
    public static RgbaColour Yellow => new(255, 255, 0);
    public static RgbaColour Orange => new(255, 165, 0);
    public static RgbaColour Purple => new(128, 0, 128);
    public static RgbaColour Grey => new(128, 128, 128);
    public static RgbaColour DarkGrey => new(64, 64, 64);
    public static RgbaColour CodifyGreen => new(0, 166, 81);

    public override string ToString() => string.Create(CultureInfo.InvariantCulture, $"rgba({this.R}, {this.G}, {this.B}, {this.A})");
}
