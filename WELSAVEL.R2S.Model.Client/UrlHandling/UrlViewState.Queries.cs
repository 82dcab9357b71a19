using System.Globalization;
using Microsoft.AspNetCore.WebUtilities;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class UrlViewState
{
    /// <summary>
    /// The point cloud of the state, else the one named in the current address.
    /// </summary>
    public PointCloudId? GetPointCloudId(NavigationManager navigationManager)
    {
        // The state's own id wins over the one in the address.
        if (PointCloudId.HasValue)
        {
            return PointCloudId;
        }

        var query = QueryHelpers.ParseQuery(new Uri(navigationManager.Uri).Query);
        // A missing or non-integer value gives null.
        return query.TryGetValue(ViewerQueryParser.PointCloudIdKey, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var pointCloudId)
            ? new PointCloudId(pointCloudId)
            : null;
    }

    /// <summary>
    /// The query that keeps the rotation of the state when going to another asset.
    /// </summary>
    public string GetRotationQuery(bool animate)
    {
        var queryBuilder = new ViewerQueryBuilder();
        // Missing angles are written as 0.
        queryBuilder.AddRotation(Yaw ?? 0, Pitch ?? 0, Roll ?? 0, animate);
        return queryBuilder.ToString();
    }
}
