/*
 * Whether a string metadata value is single-line (0) or multi-line (1).
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum StringMetadataType
{
    SingleLineString,
    MultiLineString
}
