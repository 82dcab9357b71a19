/*
 * Kinds of entity a value can refer to, with None as the zero default.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Constants;

public enum EntityType
{
    None,
    Document,
    UploadDocument,
    User
}
