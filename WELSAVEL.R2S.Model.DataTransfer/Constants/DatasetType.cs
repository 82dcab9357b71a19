/*
 * Kinds of dataset; Data, as 0, is the default value.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum DatasetType
{
    Data,
    Construction,
    Inspection
}
