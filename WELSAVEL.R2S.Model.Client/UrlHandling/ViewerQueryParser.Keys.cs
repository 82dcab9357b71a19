/*
 * Maps the parser's key names onto ViewerQueryParams, so the builder that writes the query and the
 * code that reads it share one set of keys.
 */
namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class ViewerQueryParser
{
    public const string PositionXKey = ViewerQueryParams.X;
    public const string PositionYKey = ViewerQueryParams.Y;
    public const string PositionZKey = ViewerQueryParams.Z;
    /// <summary>
    /// Pan and tilt are read from and written to the yaw and pitch parameters.
    /// </summary>
    public const string PanKey = ViewerQueryParams.Yaw;
    public const string TiltKey = ViewerQueryParams.Pitch;
    public const string RollKey = ViewerQueryParams.Roll;
    public const string AnimateKey = ViewerQueryParams.AnimateTo;
    public const string ZoomKey = ViewerQueryParams.Zoom;
    public const string ViewModeKey = ViewerQueryParams.ViewMode;
    public const string SelectedTagIdKey = ViewerQueryParams.SelectedTagId;
    public const string PointCloudIdKey = ViewerQueryParams.PointCloudId;
}
