/*
 * Parses the query of an absolute address into a UrlViewState, reading numbers with the invariant
 * culture to match ViewerQueryBuilder. Each successful read sets a shared found flag. The method
 * returns true with the state only if at least one value parsed, and otherwise returns false with
 * a null state.
 */
using System;
using System.Globalization;
using Microsoft.AspNetCore.WebUtilities;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

/// <summary>
/// Reads the view state the viewer writes to its address (see <see cref="ViewerQueryBuilder"/>).
/// </summary>
public static class ViewerUrlStateExtensions
{
    /// <summary>
    /// Reads the view state from the query of an address: position (x, y, z), rotation (pan = yaw, tilt = pitch, roll),
    /// zoom, view mode, selected tag and point cloud. Tells whether the address held any of them.
    /// </summary>
    public static bool TryParse(string uri, out UrlViewState urlViewState)
    {
        // Stays null until the end, so every false return leaves the caller with null.
        urlViewState = null;
        // A relative address such as "model/x?x=1" fails here and returns false.
        if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsedUri))
        {
            return false;
        }

        var query = QueryHelpers.ParseQuery(parsedUri.Query);
        var state = new UrlViewState();
        var found = false;

        // These local functions share query and found; a key that is present but can't be parsed
        // counts as absent and leaves found unchanged.
        double? Read(string key)
        {
            if (query.TryGetValue(key, out var values) && double.TryParse(values.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                found = true;
                return value;
            }

            return null;
        }

        int? ReadInt(string key)
        {
            if (query.TryGetValue(key, out var values) && int.TryParse(values.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
            {
                found = true;
                return value;
            }

            return null;
        }

        var x = Read(ViewerQueryParser.PositionXKey);
        var y = Read(ViewerQueryParser.PositionYKey);
        var z = Read(ViewerQueryParser.PositionZKey);
        // A position needs both x and y, and a missing z becomes 0. For example, x=1&y=2 gives (1,
        // 2, 0), while x alone gives no position but still sets found.
        if (x.HasValue && y.HasValue)
        {
            state.Position = new Vector3D(x.Value, y.Value, z ?? 0);
        }

        state.Yaw = Read(ViewerQueryParser.PanKey);
        state.Pitch = Read(ViewerQueryParser.TiltKey);
        state.Roll = Read(ViewerQueryParser.RollKey);
        state.Zoom = Read(ViewerQueryParser.ZoomKey);

        // The animate flag does not set found, so an address holding only that flag returns false.
        // Any value other than "true", in any letter case, gives false.
        if (query.TryGetValue(ViewerQueryParser.AnimateKey, out var animate))
        {
            state.AnimateTo = bool.TryParse(animate.ToString(), out var animateTo) && animateTo;
        }

        // View mode names are matched regardless of letter case.
        if (query.TryGetValue(ViewerQueryParser.ViewModeKey, out var viewMode) && Enum.TryParse<ViewMode>(viewMode.ToString(), true, out var mode))
        {
            state.ViewMode = mode;
            found = true;
        }

        if (ReadInt(ViewerQueryParser.SelectedTagIdKey) is { } tagId)
        {
            state.SelectedTagId = new TagId(tagId);
        }

        if (ReadInt(ViewerQueryParser.PointCloudIdKey) is { } pointCloudId)
        {
            state.PointCloudId = new PointCloudId(pointCloudId);
        }

        if (!found)
        {
            return false;
        }

        urlViewState = state;
        return true;
    }
}
