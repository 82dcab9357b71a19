using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using ThreeCS;
using ThreeCS.Utilities;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;

public abstract partial class ViewerMarkupEngine
{
    private readonly IAsyncLocalStorageManager localStorageManager;
    private readonly Dictionary<MarkupPolygonId, MarkupPolygonDrawable> markupPolygonsById = new();
    private readonly Dictionary<MarkupLineId, MarkupLineDrawable> markupLinesById = new();

    protected ViewerMarkupEngine(ThreeViewer viewer, IAsyncLocalStorageManager localStorageManager)
    {
        this.viewer = viewer;
        this.localStorageManager = localStorageManager;
    }

    /// <inheritdoc />
    public IPointerInteractive? ParsePointerIdentifier(PointerInteractiveIdentifier identifier)
    {
        return identifier.Type switch
        {
            nameof(MarkupPolygonDrawable) => markupPolygonsById.Values.FirstOrDefault(d => d.Id.Value == identifier.Id),
            nameof(MarkupLineDrawable) => markupLinesById.Values.FirstOrDefault(d => d.Id.Value == identifier.Id),
            _ => null,
        };
    }

    /// <summary>
    /// Places a label: at the given position, if there is one.
    /// </summary>
    private protected virtual Task DrawLabelNameAsync(Mesh labelMesh, Vector3D? position = null, Vector3D? centerPosition = null, LabelDTO? labelDTO = null)
    {
        if (position is not null)
        {
            labelMesh.SetPosition(position.Value);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Keeps a label or marker scale usable: a scale that is not a positive number becomes 1.
    /// </summary>
    protected static double LabelScaleProtection(double scale) => double.IsFinite(scale) && scale > 0 ? scale : 1;

    /// <summary>
    /// How far in front of the markup its markers are drawn.
    /// </summary>
    public virtual double MarkerOffset => 0;

    public ValueTask OnClick() => OnPointerDown();

    public ValueTask OnMouseMove() => OnPointerMove();

    public Task<MeshBasicMaterial> GetOrCreateMeshBasicMaterial(Colour colour) => GetMeshBasicMaterial(colour);

    public Task<LineBasicMaterial> GetOrCreateLineBasicMaterial(Colour colour, double? lineWidth) => GetLineBasicMaterial(colour, lineWidth);

    /// <summary>
    /// The fill geometry of the points, and where it is placed.
    /// </summary>
    public async Task<(IGeometry BufferGeometry, Vector3D Vector3)> GenerateMeshGeometry(List<Vector2D> points, int? zIndex)
    {
        var (geometry, offset) = await CalculateFillMeshGeometry(points, zIndex);
        return (geometry, offset);
    }

    /// <summary>
    /// Draws the markups again when the viewer switches between 2D and 3D.
    /// </summary>
    public Task Mode3dChanged() => ReloadMarkup(Polygons.ToList(), Lines.ToList(), Viewer.Scene, CancellationToken.None);

    /// <summary>
    /// Removes every markup from the viewer.
    /// </summary>
    public async Task Clear()
    {
        Polygons = [];
        Lines = [];
        if (Viewer.Scene != null)
            await RemoveDrawables(Viewer.Scene);
        markupPolygonsById.Clear();
        markupLinesById.Clear();
    }
}
