/*
 * Extension that converts a Telerik DataSourceRequest into page, sort and filter parameters by
 * passing T as the item type to the non-generic overload.
 */
using Telerik.DataSource;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using Codify.Common.Utility;

namespace WELSAVEL.R2S.Core.Client.DataSource;

public static partial class FilterParameterHelpers
{
    public static PageSortFilterParameters ToFilterParameters<T>(this DataSourceRequest request)
    {
        Param.RequireNotNull(request, nameof(request));

        return ToFilterParameters(request, typeof(T));
    }
}
