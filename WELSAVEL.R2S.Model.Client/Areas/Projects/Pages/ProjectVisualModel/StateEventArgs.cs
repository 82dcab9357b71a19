namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

/// <summary>
/// Tells which property of a state changed.
/// </summary>
public class StateEventArgs : EventArgs
{
    public StateEventArgs(string propertyName)
    {
        PropertyName = propertyName;
    }

    public string PropertyName { get; }

    /// <summary>
    /// True only when the changed property is the hotspot range visibility; the name must match
    /// that property name exactly.
    /// </summary>
    public bool IsHotspotRangeViewerVisibilityOnlyChanged() => PropertyName == "IsHotspotRangeVisible";
}
