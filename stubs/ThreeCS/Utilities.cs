// Stand-in for ThreeCS.Utilities: a colour with opacity, and the materials made from it.
namespace ThreeCS.Utilities;

/// <summary>An RGB colour (0xRRGGBB) with an opacity from 0 to 1.</summary>
public record struct Colour(int Rgb, double Opacity)
{
    /// <summary>Reads 0xAARRGGBB; no value is a fully transparent black.</summary>
    public static Colour FromArgb(uint? argb) =>
        argb is { } value ? new((int)(value & 0xFFFFFF), (value >> 24) / 255.0) : new(0, 0);
}

public static class ColourExtensions
{
    public static Task<MeshBasicMaterial> ToMeshBasicMaterial(this Colour colour, Three three) =>
        MeshBasicMaterial.CreateAsync(three, colour.Rgb, transparent: colour.Opacity < 1, opacity: colour.Opacity);

    public static Task<LineBasicMaterial> ToLineBasicMaterial(this Colour colour, Three three, double? lineWidth) =>
        LineBasicMaterial.CreateAsync(three, colour.Rgb, lineWidth ?? 1, transparent: colour.Opacity < 1, opacity: colour.Opacity);
}
