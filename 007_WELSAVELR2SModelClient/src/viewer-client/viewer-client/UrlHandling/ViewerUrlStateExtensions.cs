using System.Globalization;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

/// <summary>
/// Reads the view state (position, rotation, zoom, view mode) from the query of a viewer address.
/// </summary>
public static class ViewerUrlStateExtensions
{
    public static bool TryParse(string uri, out UrlViewState urlViewState)
    {
        urlViewState = new UrlViewState();

        var queryStart = uri?.IndexOf('?') ?? -1;
        if (queryStart < 0)
        {
            return false;
        }

        var query = QueryHelpers.ParseQuery(uri![queryStart..]);

        if (TryGetDouble(query, ViewerQueryParser.PositionXKey, out var x) && TryGetDouble(query, ViewerQueryParser.PositionYKey, out var y))
        {
            urlViewState.Position = new Vector3D(x, y, TryGetDouble(query, ViewerQueryParser.PositionZKey, out var z) ? z : 0);
        }

        urlViewState.Yaw = TryGetDouble(query, ViewerQueryParser.PanKey, out var pan) ? pan : null;
        urlViewState.Pitch = TryGetDouble(query, ViewerQueryParser.TiltKey, out var tilt) ? tilt : null;
        urlViewState.Roll = TryGetDouble(query, ViewerQueryParser.RollKey, out var roll) ? roll : null;
        urlViewState.Zoom = TryGetDouble(query, ViewerQueryParser.ZoomKey, out var zoom) ? zoom : null;
        urlViewState.AnimateTo = query.TryGetValue(ViewerQueryParser.AnimateKey, out var animate) && bool.TryParse(animate, out var isAnimated) && isAnimated;

        if (query.TryGetValue(ViewerQueryParser.ViewModeKey, out var viewMode) && Enum.TryParse<ViewMode>(viewMode, true, out var parsedViewMode))
        {
            urlViewState.ViewMode = parsedViewMode;
        }

        return urlViewState.HasPosition() || urlViewState.HasRotation() || urlViewState.HasZoom() || urlViewState.ViewMode.HasValue;
    }

    private static bool TryGetDouble(Dictionary<string, StringValues> query, string key, out double value)
    {
        value = 0;
        return query.TryGetValue(key, out var text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
