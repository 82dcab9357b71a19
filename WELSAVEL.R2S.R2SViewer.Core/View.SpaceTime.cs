using WELSAVEL.R2S.Model;

namespace WELSAVEL.R2S.R2SViewer.Core;

public partial class View
{
    /// <summary>
    /// The dated points (the asset hotspots) around the view position, as last synced by the viewer; the archive gallery groups them by date.
    /// </summary>
    public IReadOnlyList<ISpaceTimePoint> DateTimePoints { get; set; } = [];
}
