/*
 * Kinds of metadata value, from scalars to lists and user-defined; None is zero.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum MetadataType
{
    None,
    Boolean,
    DateTime,
    Decimal,
    IconSelector,
    Integer,
    String,
    List,
    URL,
    UserDefined
}
