/*
 * Collects viewer parameters into an ASP.NET Core QueryBuilder under the parser's keys and renders
 * them as a single query string. Numbers are written in round-trip format with the invariant
 * culture, so parsing them with the invariant culture gives back the same double.
 */
using System.Globalization;
using Microsoft.AspNetCore.Http.Extensions;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

/// <summary>
/// Builds the query string of a viewer URL, with the keys <see cref="ViewerQueryParser"/> reads.
/// </summary>
public partial class ViewerQueryBuilder
{
    public ViewerQueryBuilder()
    {
        qb = new QueryBuilder();
    }

    public void AddPosition(double x, double y, double? z = null)
    {
        qb.Add(ViewerQueryParser.PositionXKey, Format(x));
        qb.Add(ViewerQueryParser.PositionYKey, Format(y));
        // Z is optional; when it is missing, its key is left out.
        if (z is { } zValue)
        {
            qb.Add(ViewerQueryParser.PositionZKey, Format(zValue));
        }
    }

    public void AddRotation(double pan, double tilt, double roll, bool animate)
    {
        qb.Add(ViewerQueryParser.PanKey, Format(pan));
        qb.Add(ViewerQueryParser.TiltKey, Format(tilt));
        qb.Add(ViewerQueryParser.RollKey, Format(roll));
        // The animate key is written only when animate is true, so a query without it means no
        // animation.
        if (animate)
        {
            qb.Add(ViewerQueryParser.AnimateKey, "true");
        }
    }

    public void AddZoom(double zoom) => qb.Add(ViewerQueryParser.ZoomKey, Format(zoom));

    public void AddViewMode(ViewMode viewMode) => qb.Add(ViewerQueryParser.ViewModeKey, viewMode.ToString());

    public void AddSelectedTagId(TagId tagId) => qb.Add(ViewerQueryParser.SelectedTagIdKey, tagId.ToString());

    public void AddPointCloudId(PointCloudId pointCloudId) => qb.Add(ViewerQueryParser.PointCloudIdKey, pointCloudId.ToString());

    /// <summary>
    /// True once any parameter has been added.
    /// </summary>
    public bool HasParameters() => qb.Any();

    /// <summary>
    /// The query string, starting with '?', or empty when nothing was added.
    /// </summary>
    public override string ToString() => qb.ToQueryString().Value ?? string.Empty;

    /// <summary>
    /// For example, 1.5 is written as "1.5" in every culture and never as "1,5".
    /// </summary>
    private static string Format(double value) => value.ToString("R", CultureInfo.InvariantCulture);
}
