/*
 * Image file formats an asset may use, with None as the zero default.
 */
namespace WELSAVEL.R2S.Model.Assets;

public enum ImageFileFormat
{
    None = 0,
    Jpeg,
    Tiff,
    Png,
    Hdr,
    Bmp,
    Exr
}
