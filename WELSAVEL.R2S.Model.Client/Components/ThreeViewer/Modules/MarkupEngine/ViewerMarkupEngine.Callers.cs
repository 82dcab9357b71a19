using System.Diagnostics.CodeAnalysis;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;

public abstract partial class ViewerMarkupEngine
{
    /// <summary>
    /// Gets the drawable of a markup polygon shown in the viewer.
    /// </summary>
    public bool TryGetMarkupPolygon(MarkupPolygonId markupPolygonId, [NotNullWhen(true)] out MarkupPolygonDrawable? drawable) =>
        this.markupPolygonsById.TryGetValue(markupPolygonId, out drawable);

    /// <summary>
    /// Adds a new markup polygon, to be drawn by the user.
    /// </summary>
    public Task AddMarkupPolygon(MarkupPolygon markupPolygon) => this.TogglePolygonToCreate(markupPolygon);
}
