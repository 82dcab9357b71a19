namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

/// <summary>
/// The visual settings every viewer of the page shares.
/// </summary>
public class CommonVisualSettings
{
    public double KeyboardMoveSpeed { get; set; } = 1;

    public double PointSize { get; set; } = 1;
}

public partial class DatasetState
{
    public bool IsClippingEnabled { get; set; }

    public bool IsHotspotRangeVisible { get; set; }

    public double? HotspotRange { get; set; }

    /// <summary>
    /// There is one instance for the life of the state; callers change its properties and cannot
    /// replace it.
    /// </summary>
    public CommonVisualSettings CommonVisualSettings { get; } = new();
}
