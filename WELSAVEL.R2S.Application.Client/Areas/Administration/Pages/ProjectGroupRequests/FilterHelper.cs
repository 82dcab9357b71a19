using Telerik.DataSource;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroupRequests;

/// <summary>
/// Turns the filters of a grid into the filter of a grid query, the members naming the grid's columns.
/// </summary>
public static class FilterHelper
{
    /// <summary>
    /// Gets the filters typed into the grid, all of which a row must pass.
    /// </summary>
    public static IList<IFilterDescriptor> GetFilterFunction(this DataSourceRequest request)
    {
        // The grid's filter list is returned as it stands; Get joins its entries with And, so a
        // row must pass every one.
        return request.Filters;
    }

    /// <summary>
    /// Gets the query filter for the grid's filters on the columns of <typeparamref name="TColumn"/>; none when the
    /// grid has no filter.
    /// </summary>
    public static DataFilterDescriptorBase Get<TColumn>(IList<IFilterDescriptor> filters)
    {
        // A null or empty list gives no filter at all rather than an empty And group, so the query
        // returns every row.
        if (filters is null || filters.Count == 0)
        {
            return null;
        }

        return new CompositeDataFilterDescriptor
        {
            LogicalOperator = FilterLogicalOperator.And,
            FilterDescriptors = filters.Select(ToDataFilterDescriptor).ToList()
        };
    }

    private static DataFilterDescriptorBase ToDataFilterDescriptor(IFilterDescriptor filter)
    {
        // Only plain column filters map. A nested or null filter throws NotSupportedException. The
        // operator is matched by enum name, so Enum.Parse throws on any grid operator that
        // DataFilterOperator does not name.
        return filter switch
        {
            FilterDescriptor descriptor => new DataFilterDescriptor
            {
                Member = descriptor.Member,
                Operator = Enum.Parse<DataFilterOperator>(descriptor.Operator.ToString()),
                Value = descriptor.Value
            },
            _ => throw new NotSupportedException($"Filter descriptor '{filter?.GetType().Name}' is not supported.")
        };
    }
}
