namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class ViewerQueryParser
{
    public const string PositionXKey = "x";
    public const string PositionYKey = "y";
    public const string PositionZKey = "z";
    public const string PanKey = "pan";
    public const string TiltKey = "tilt";
    public const string RollKey = "roll";
    public const string AnimateKey = "animate";
    public const string ZoomKey = "zoom";
    public const string ViewModeKey = "viewMode";
    public const string SelectedTagIdKey = "tagId";
    public const string PointCloudIdKey = "pointCloudId";
}
