namespace WELSAVEL.R2S.Model.Components
{
    /// <summary>
    /// Save component paging state.
    /// </summary>
    public class PagingState
    {
        /// <summary>
        /// Save the offset where child component paging should begin.
        /// </summary>
        public int ChildStartOffset { get; set; } = 0;

        /// <summary>
        /// Save asset view paging sizes.
        /// </summary>
        public int ChildLoadPageSize { get; set; } = 0;
    }
}
