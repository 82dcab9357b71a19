/*
 * Pairs an identifier of any value type with the text shown for it.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    public class DisplayNameAndId<T> where T : struct
    {
        public T Id { get; set; }
        public string DisplayName { get; set; }
    }
}
