/*
 * Key names for viewer URL parameters: position X, Y, Z, yaw, pitch, roll and zoom.
 */
namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public class ViewerQueryParams
{
    public const string X = "X";
    public const string Y = "Y";
    public const string Z = "Z";
    public const string Yaw = "Yaw";
    public const string Pitch = "Pitch";
    public const string Roll = "Roll";
    public const string Zoom = "Zoom";

    /// <summary>
    /// SelectedTagId's key text is Tag, not its constant name.
    /// </summary>
    public const string SelectedTagId = "Tag";
    public const string PointCloudId = "PointCloud";
    public const string ViewMode = "ViewMode";
    public const string AnimateTo = "AnimateTo";
}
