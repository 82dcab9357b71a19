/*
 * Sort directions; Ascending is zero, so it is the default.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    public enum DataSortOrder
    {
        Ascending,
        Descending
    }
}
