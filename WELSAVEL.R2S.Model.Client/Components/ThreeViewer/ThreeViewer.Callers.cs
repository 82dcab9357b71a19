namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// Members the toolbars, panes and position search read on the viewer.
/// </summary>
public partial class ThreeViewer
{
    /// <summary>
    /// The description shown over image views (flat and spherical): enabled by the viewer while such a view is shown.
    /// </summary>
    public ImageViewpointDescriptionState ImageViewpointDescription { get; } = new();

    /// <summary>
    /// Whether 3D model components (meshes) are drawn.
    /// </summary>
    public bool HasMeshes => ComponentViewer?.HaveComponentsBeenDrawn == true;

    /// <summary>
    /// Whether what is shown has world coordinates: a point cloud, a point-cloud aligned spherical image or a plan placed in the world.
    /// </summary>
    public bool HasCoordinates => IsPointCloudViewMode || IsAssetPointCloudAlignedSpherical || IsAssetAPlanWithCoordinates;

    /// <summary>
    /// Whether points are picked in the point cloud (the viewer shows the point cloud).
    /// </summary>
    public bool PointCloudSelectionEnabled => IsPointCloudViewMode;
}

/// <summary>
/// Whether the description of the image viewpoint is shown; the markup shows it and listens to <see cref="EnabledChanged"/>.
/// </summary>
public class ImageViewpointDescriptionState
{
    /// <summary>
    /// Whether the description is shown.
    /// </summary>
    public bool Enabled { get; private set; }

    /// <summary>
    /// Raised when <see cref="Enabled"/> has changed.
    /// </summary>
    public event EventHandler<bool>? EnabledChanged;

    /// <summary>
    /// Shows or hides the description.
    /// </summary>
    public Task SetEnabled(bool enabled)
    {
        // Raises the event only on an actual change, so setting the same value again notifies
        // nobody.
        if (Enabled != enabled)
        {
            Enabled = enabled;
            // Enabled is set before raising, so handlers read the new value.
            EnabledChanged?.Invoke(this, enabled);
        }

        return Task.CompletedTask;
    }
}
