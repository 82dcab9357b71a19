/*
 * Start position and count for taking a window of items.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    public interface IOffsetParameters
    {
        int StartIndex { get; }
        int Count { get; }
    }
}
