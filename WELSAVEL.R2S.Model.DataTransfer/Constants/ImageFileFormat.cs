/*
 * Image file formats; None = 0 is the default when none is set.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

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
