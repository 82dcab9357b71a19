/*
 * Kinds of markup; None, as 0, is the default value.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum MarkupType
{
    None,
    Info,
    Data,
    Link,
    Linked,
    Polygonal
}
