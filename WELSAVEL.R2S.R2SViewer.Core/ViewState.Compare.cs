namespace WELSAVEL.R2S.R2SViewer.Core;

public partial class ViewState
{
    /// <summary>
    /// Whether the two states agree on every value that both of them have (a value missing on either side is not compared).
    /// </summary>
    public bool EqualsIgnoreNull(ViewState? other)
    {
        // A missing state has nothing to compare against, so it counts as agreeing.
        if (other is null)
        {
            return true;
        }

        // Example: zoom 2 against no zoom counts as the same, while 2 against 3 does not.
        static bool Same<T>(T? left, T? right) where T : struct => !left.HasValue || !right.HasValue || left.Value.Equals(right.Value);

        return Same(Position, other.Position)
            && Same(Yaw, other.Yaw)
            && Same(Pitch, other.Pitch)
            && Same(Roll, other.Roll)
            && Same(Zoom, other.Zoom)
            && Same(ViewMode, other.ViewMode)
            && Same(SelectedTagId, other.SelectedTagId)
            && Same(PointCloudId, other.PointCloudId);
    }
}
