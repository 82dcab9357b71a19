/*
 * Converts a Telerik grid DataSourceRequest into the service's PageSortFilterParameters: page and
 * page size are copied, each sort becomes a DataSortDescriptor and each filter a
 * DataFilterDescriptor, with every member name first mapped through the row type's properties.
 */
using System.Reflection;
using Codify.Common.Utility;
using Telerik.DataSource;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Core.Client.DataSource;

public static partial class FilterParameterHelpers
{
    /// <summary>
    /// Turns a grid's request into the paging, sorting and filtering parameters of a service call. Members are named by the
    /// <see cref="DataFilterMemberAttribute"/> of <paramref name="rowType"/>'s property, or else by the property's own name.
    /// </summary>
    public static PageSortFilterParameters ToFilterParameters(this DataSourceRequest request, Type rowType)
    {
        Param.RequireNotNull(request, nameof(request));
        Param.RequireNotNull(rowType, nameof(rowType));

        // Any sort direction other than Descending becomes Ascending; both lists are built at once
        // with ToList.
        return new PageSortFilterParameters
        {
            Page = request.Page,
            PageSize = request.PageSize,
            SortDescriptors = request.Sorts
                .Select(s => new DataSortDescriptor
                {
                    Member = GetDataMemberName(rowType, s.Member),
                    SortOrder = s.SortDirection == ListSortDirection.Descending ? DataSortOrder.Descending : DataSortOrder.Ascending
                })
                .ToList(),
            FilterDescriptors = request.Filters
                .Select(f => ToDataFilterDescriptor(f, rowType))
                .ToList()
        };
    }

    private static DataFilterDescriptorBase ToDataFilterDescriptor(IFilterDescriptor filter, Type rowType)
    {
        // Only simple FilterDescriptors are supported, so a composite filter throws
        // NotSupportedException. The operator is matched by name, so Telerik's IsEqualTo needs a
        // DataFilterOperator of that exact name, or Enum.Parse throws.
        return filter switch
        {
            FilterDescriptor descriptor => new DataFilterDescriptor
            {
                Member = GetDataMemberName(rowType, descriptor.Member),
                Operator = Enum.Parse<DataFilterOperator>(descriptor.Operator.ToString()),
                Value = descriptor.Value
            },
            _ => throw new NotSupportedException($"Filter descriptor '{filter?.GetType().Name}' is not supported.")
        };
    }

    private static string GetDataMemberName(Type rowType, string member)
    {
        // Public instance properties only, matched case-sensitively; with no match the grid's
        // member name is kept.
        var property = rowType.GetProperty(member, BindingFlags.Public | BindingFlags.Instance);

        // Example: a property whose DataFilterMemberAttribute has MemberName "FullName" is sent as
        // FullName.
        return property?.GetCustomAttribute<DataFilterMemberAttribute>()?.MemberName ?? member;
    }
}
