namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// The field of view a project's images are taken with.
/// </summary>
public enum FieldOfView
{
    /// <summary>
    /// Full 360° images (measurable spherical images).
    /// </summary>
    Tphs,
}
