using Telerik.DataSource;
using WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroupRequests;

/// <summary>
/// Turns the sorting of a grid column into an order clause of a grid query.
/// </summary>
public static class OrderClauseHelper
{
    /// <summary>
    /// Any direction other than Descending sorts ascending. The member sent is the column's Member.
    /// </summary>
    public static DataSortDescriptor Get(ProjectGroupRequestColumn column, ListSortDirection sortDirection)
    {
        return new DataSortDescriptor
        {
            Member = column.Member,
            SortOrder = sortDirection == ListSortDirection.Descending ? DataSortOrder.Descending : DataSortOrder.Ascending
        };
    }
}
