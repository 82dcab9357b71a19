/*
 * Keeps markup polygons and lines for a 3D viewer, turns them into drawables in a target scene,
 * and builds a new polygon from pointer input as either a rectangle or a freehand pen shape.
 * ReloadMarkup runs one rebuild at a time: it removes the existing drawables, stores the new data
 * through Set and regenerates drawables in ascending z-order. Pointer down adds or anchors points,
 * pointer move shifts points by the pan/tilt change, and pointer up or a click back on the first
 * point closes the shape. Fill geometry is triangulated with Earcut after the points are rotated
 * flat, and materials are cached per colour, or per colour and width, until Dispose.
 */
using System.Buffers;
using EarcutNet;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using PNextThreeLoader;
using System.Runtime.CompilerServices;
using ThreeCS;
using ThreeCS.Utilities;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;

public abstract partial class ViewerMarkupEngine : IEnginePointerInteractive, IDisposable
{
    public const string PenShape = "Pen";
    public const string RectangleShape = "Rectangle";

    /// <summary>
    /// Single-slot semaphore, so overlapping ReloadMarkup calls cannot interleave removing
    /// drawables with generating new ones.
    /// </summary>
    private readonly SemaphoreSlim semaphoreSlim = new(1, 1);
    /// <summary>
    /// Fill materials cached by colour, so polygons of the same colour share one material; entries
    /// live until Dispose.
    /// </summary>
    private readonly Dictionary<Colour, MeshBasicMaterial> meshMaterialsByColour = new();
    /// <summary>
    /// Tuple keys compare by value, so a second lookup for the same colour and width returns the
    /// cached material instead of creating another.
    /// </summary>
    private readonly Dictionary<Tuple<Colour, double>, LineBasicMaterial> lineMaterialsByColourAndWidth = new();

    public abstract Vector3D GetCoordsFromPanAndTilt(Vector2D panAndTilt, float? zIndex);
    public abstract Scene TargetScene { get; }

    public bool IsInEditMode { get; set; }

    private bool isInCreateMode = false;
    public bool IsInCreateMode
    {
        get => this.isInCreateMode;
        set => this.isInCreateMode = value;
    }
    
    private string createMode = RectangleShape;
    public string CreateMode
    {
        get => this.createMode;
        set => this.createMode = value;
    }

    public abstract double DrawDistance { get; set; }
    public abstract double FontScale { get; }
    public abstract double MarkerSize { get; }

    private readonly ThreeViewer viewer;
    public ThreeViewer Viewer => this.viewer;

    private IList<MarkupPolygon> polygons = [];
    public IList<MarkupPolygon> Polygons { get => polygons; internal set => polygons = value; }
    private IList<MarkupLine> lines = [];
    public IList<MarkupLine> Lines { get => lines; internal set => lines = value; }

    /// <summary>
    /// Pointer position in pan/tilt space from the previous event; OnPointerMove subtracts it from
    /// the new position to get the drag delta.
    /// </summary>
    private Vector2D mousePanTilt;

    /// <summary>
    /// Clears Polygons in place but replaces the Lines reference with the caller's list. Each
    /// polygon's points are re-sorted by Index, so indices 2, 0, 1 become 0, 1, 2. The id maps are
    /// emptied, so drawables must be removed from the scene first, as ReloadMarkup does.
    /// </summary>
    public void Set(IList<MarkupPolygon> polygons, IList<MarkupLine> lines)
    {
        this.Polygons.Clear();
        foreach (var markupPolygon in polygons)
        {
            markupPolygon.PolygonPoints = markupPolygon.PolygonPoints.OrderBy(mpp => mpp.Index).ToList();
            this.Polygons.Add(markupPolygon);
        }
        this.Lines = lines;

        if (this.markupPolygonsById.Any())
            this.markupPolygonsById.Clear();
        if (this.markupLinesById.Any())
            this.markupLinesById.Clear();
    }

    /// <summary>
    /// Copies of both lists are passed because Set clears Polygons before reading its argument;
    /// passing this.Polygons itself would empty it before it is copied back.
    /// </summary>
    public async Task TogglePolygonToCreate(MarkupPolygon markupPolygon)
    {
        this.Polygons.Add(markupPolygon);
        await ReloadMarkup(this.Polygons.ToList(), this.Lines.ToList(), this.Viewer.Scene, CancellationToken.None);
    }
    
    /// <summary>
    /// Polygon being built. OnPointerDown sets it from the drawable whose markup is new, and
    /// CancelCreate clears it.
    /// </summary>
    private MarkupPolygonDrawable? createdMarkupPolygon;
    /// <summary>
    /// Does nothing below four points. In pen mode the last point is the trailing one that follows
    /// the pointer, so it is dropped before closing: after clicking A, B and C and then back on A,
    /// the list A, B, C, trailing becomes A, B, C.
    /// </summary>
    public async Task CompleteCreate()
    {
        if (this.createdMarkupPolygon!.Markup.PolygonPoints.Count < 4)
            return;
        
        if (this.CreateMode == PenShape)
        {
            this.createdMarkupPolygon.Markup.PolygonPoints.RemoveAt(this.createdMarkupPolygon.Markup.PolygonPoints.Count - 1);
            this.createdMarkupPolygon.HighlightFirstPointForClose = false;
        }
        this.IsInCreateMode = false;
        this.createdMarkupPolygon.IsClosed = true;
        await this.Viewer.SetCursor("default");
    }
    
    /// <summary>
    /// Only acts while a polygon is being built. Emptying its points and redrawing makes the shape
    /// vanish; create mode stays on, so the cursor goes back to crosshair for the next shape.
    /// </summary>
    public async void CancelCreate()
    {
        if (!this.IsInCreateMode || this.createdMarkupPolygon == null)
            return;
        
        this.createdMarkupPolygon.Markup.PolygonPoints.Clear();
        await this.createdMarkupPolygon.Redraw();
        this.Viewer.MarkupPolygonChangedService.NotifyMarkupPolygonChanged(this.createdMarkupPolygon.Markup, TimeSpan.FromMilliseconds(200));
        this.createdMarkupPolygon = null;
        
        await this.Viewer.SetCursor("crosshair");
    }

    /// <summary>
    /// With at least three points, release calls CompleteCreate, which still returns early under
    /// four points; notify and redraw run either way. A rectangle seeded on press has four points,
    /// so releasing after a drag closes it.
    /// </summary>
    public async void OnPointerUp()
    {
        if (this.IsInCreateMode && this.createdMarkupPolygon != null && this.createdMarkupPolygon.Markup.PolygonPoints.Count >= 3)
        {
            await this.CompleteCreate();
            this.Viewer.MarkupPolygonChangedService.NotifyMarkupPolygonChanged(this.createdMarkupPolygon.Markup, TimeSpan.FromMilliseconds(200));
            await this.createdMarkupPolygon.Redraw();
        }
    }
    
    /// <summary>
    /// Returns early outside create mode or when no drawable's markup is flagged new.
    /// SingleOrDefault throws if more than one is flagged. The pointer position is read through
    /// that drawable.
    /// </summary>
    public async ValueTask OnPointerDown()
    {
        if (!this.IsInCreateMode)
            return;

        var createdMarkupPolygon = this.markupPolygonsById.Values.SingleOrDefault(mp => mp.Markup.IsNew);
        if (createdMarkupPolygon != null)
        {
            this.mousePanTilt = createdMarkupPolygon.GetMousePanTilt();
            this.createdMarkupPolygon = createdMarkupPolygon;

            await this.Viewer.SetCursor("crosshair");
        }
        else
        {
            return;
        }
        
        // The first press seeds four coincident corners with indices 0 to 3 for the drag to spread
        // apart; a later press completes the rectangle.
        if (this.CreateMode == RectangleShape)
        {
            if (this.createdMarkupPolygon.Markup.PolygonPoints.Count == 0)
            {
                this.createdMarkupPolygon.IsClosed = true;
                this.createdMarkupPolygon.Markup.PolygonPoints = new List<MarkupPolygonPoint>
                {
                    new(this.Viewer.Project.Context) { XOrPan = this.mousePanTilt.X, YOrTilt = this.mousePanTilt.Y, Index = 0 },
                    new(this.Viewer.Project.Context) { XOrPan = this.mousePanTilt.X, YOrTilt = this.mousePanTilt.Y, Index = 1 },
                    new(this.Viewer.Project.Context) { XOrPan = this.mousePanTilt.X, YOrTilt = this.mousePanTilt.Y, Index = 2 },
                    new(this.Viewer.Project.Context) { XOrPan = this.mousePanTilt.X, YOrTilt = this.mousePanTilt.Y, Index = 3 }
                };
            }
            else
            {
                await this.CompleteCreate();
            }
        }
        else if (this.CreateMode == PenShape)
        {
            // A press within 0.01 pan/tilt units of the first point closes the shape, but only
            // once there are at least four points.
            var firstPoint = this.createdMarkupPolygon.Markup.PolygonPoints.FirstOrDefault();
            if (this.createdMarkupPolygon.Markup.PolygonPoints.Count >= 4
                && Vector2D.Distance(this.mousePanTilt, new Vector2D(firstPoint!.XOrPan!.Value, firstPoint.YOrTilt!.Value )) < 0.01)
            {
                await this.CompleteCreate();
            }
            else
            {
                // The first press adds an anchor at index 0, and every press then appends a
                // trailing point at the pointer, so one press leaves points 0 and 1 at the same
                // spot.
                if (this.createdMarkupPolygon.Markup.PolygonPoints.Count == 0)
                {
                    this.createdMarkupPolygon.IsClosed = false;
                    this.createdMarkupPolygon.Markup.PolygonPoints.Add(
                        new MarkupPolygonPoint(this.Viewer.Project.Context)
                        {
                            XOrPan = this.mousePanTilt.X,
                            YOrTilt = this.mousePanTilt.Y,
                            Index = 0
                        });
                }

                // The next index is the current maximum plus one; the -1 fallback applies only
                // when every index is null, giving 0.
                var index = this.createdMarkupPolygon.Markup.PolygonPoints.Select(mpp => mpp.Index).Max() ?? -1;
                this.createdMarkupPolygon.Markup.PolygonPoints.Add(
                    new MarkupPolygonPoint(this.Viewer.Project.Context)
                    {
                        XOrPan = this.mousePanTilt.X,
                        YOrTilt = this.mousePanTilt.Y,
                        Index = index + 1
                    });
            }
        }
        
        // Each handled press notifies listeners, with a 200 ms argument, and redraws.
        this.Viewer.MarkupPolygonChangedService.NotifyMarkupPolygonChanged(this.createdMarkupPolygon.Markup, TimeSpan.FromMilliseconds(200));
        await this.createdMarkupPolygon.Redraw();
    }

    /// <summary>
    /// Moves points by the pointer delta rather than to the absolute position. For a rectangle,
    /// point 0 stays fixed, point 1 moves in X, point 3 in Y and point 2 in both: anchored at
    /// (10,5), a move of (+3,+2) gives corners (10,5), (13,5), (13,7), (10,7).
    /// </summary>
    public async ValueTask OnPointerMove()
    {
        if (this.IsInCreateMode && this.createdMarkupPolygon != null)
        {
            var newMousePanTilt = this.createdMarkupPolygon.GetMousePanTilt();
            var adjustmentPanTilt = newMousePanTilt - this.mousePanTilt;

            if (this.CreateMode == RectangleShape)
            {
                if (this.createdMarkupPolygon.Markup.PolygonPoints.Count != 4)
                    return;
                
                this.createdMarkupPolygon.Markup.PolygonPoints[1].XOrPan += adjustmentPanTilt.X;
                this.createdMarkupPolygon.Markup.PolygonPoints[2].XOrPan += adjustmentPanTilt.X;
                this.createdMarkupPolygon.Markup.PolygonPoints[2].YOrTilt += adjustmentPanTilt.Y;
                this.createdMarkupPolygon.Markup.PolygonPoints[3].YOrTilt += adjustmentPanTilt.Y;
            }
            else if (this.CreateMode == PenShape)
            {
                // Dragging needs the anchor plus a trailing point; with one point or none there is
                // nothing to move.
                if (this.createdMarkupPolygon.Markup.PolygonPoints.Count <= 1)
                    return;

                var lastPoint = this.createdMarkupPolygon.Markup.PolygonPoints.Last();
                lastPoint.XOrPan += adjustmentPanTilt.X;
                lastPoint.YOrTilt += adjustmentPanTilt.Y;
                
                // The close test uses mousePanTilt before it is updated below, so the highlight
                // follows the pointer position from the previous event.
                var firstPoint = this.createdMarkupPolygon.Markup.PolygonPoints.FirstOrDefault();
                if(this.createdMarkupPolygon.Markup.PolygonPoints.Count >= 4
                   && Vector2D.Distance(this.mousePanTilt, new Vector2D(firstPoint!.XOrPan!.Value, firstPoint.YOrTilt!.Value )) < 0.01)
                {
                    this.createdMarkupPolygon.HighlightFirstPointForClose = true;
                }
                else
                {
                    this.createdMarkupPolygon.HighlightFirstPointForClose = false;
                }
            }
            
            this.mousePanTilt = newMousePanTilt;
            await this.createdMarkupPolygon.Redraw();
        }
    }

    /// <summary>
    /// Drawables are removed while the id maps still hold them, because Set empties those maps. The
    /// token reaches only GenerateMarkups, and the finally lets later reloads proceed after a
    /// failure.
    /// </summary>
    public async Task ReloadMarkup(IList<MarkupPolygon> polygons, IList<MarkupLine> lines, R2SScene r2sScene, CancellationToken ct)
    {
        await this.semaphoreSlim.WaitAsync();
        try
        {
            await this.RemoveDrawables(r2sScene);
            this.Clear();
            this.Set(polygons, lines);
            await this.GenerateMarkups(ct);
        }
        finally
        {
            this.semaphoreSlim.Release();
        }
    }

    private async Task RemoveDrawables(R2SScene r2sScene)
    {
        await r2sScene.RemoveAll(this.TargetScene, this.markupPolygonsById.Values, true);
        await r2sScene.RemoveAll(this.TargetScene, this.markupLinesById.Values, true);
    }

    /// <summary>
    /// With both lists empty it does nothing. Polygons are ranked by their highest point index and
    /// lines by ZIndex, and all are added in ascending order: a line with ZIndex 2 goes between
    /// polygons whose highest indices are 1 and 3. A polygon with no points gets a null rank, which
    /// sorts first.
    /// </summary>
    internal async Task GenerateMarkups(CancellationToken ct)
    {
        if (this.Polygons.Any() || this.Lines.Any())
        {
            this.markupPolygonsById.Clear();
            this.markupLinesById.Clear();
            
            var orderedMarkups = this.Polygons.Select(mp => new { Polygon = mp, Line = default(MarkupLine), Index = mp.PolygonPoints.Select(mpp => mpp.Index).Max() })
                .Union(this.Lines.Select(ml => new { Polygon = default(MarkupPolygon), Line = ml, Index = ml.ZIndex })).OrderBy(smu => smu.Index).ToList();
            
            foreach (var orderedMarkup in orderedMarkups)
            {
                if (orderedMarkup.Polygon != null)
                {
                    // A polygon id that is already mapped is skipped, so duplicate entries give
                    // one drawable.
                    if (this.markupPolygonsById.ContainsKey(orderedMarkup.Polygon.MarkupPolygonId!.Value)) 
                        continue;
                    
                    var drawable = await MarkupPolygonDrawable.Create(this, this.Viewer.MarkupPolygonChangedService, orderedMarkup.Polygon);
                    if (drawable is null)
                        continue;

                    await this.Viewer.Scene.Add(drawable, this.TargetScene);
                    // Polygons whose id value is negative are selected as soon as they are added.
                    if (orderedMarkup.Polygon.MarkupPolygonId!.Value.Value < 0)
                    {
                        await drawable.SelectMarkup();
                    }
                    
                    this.markupPolygonsById.Add(orderedMarkup.Polygon.MarkupPolygonId!.Value, drawable);
                }
                else if (orderedMarkup.Line != null)
                {
                    var drawable = await MarkupLineDrawable.Create(this, orderedMarkup.Line);
                    if (drawable is null)
                        continue;

                    await this.Viewer.Scene.Add(drawable, this.TargetScene);
                    this.markupLinesById.Add(orderedMarkup.Line.MarkupLineId!.Value, drawable);
                }

                this.Viewer.RequestRedraw();
            }
        }
    }

    internal abstract Task TransformTextMesh(Mesh labelMesh);
    internal abstract Vector3D[] RotateShapeToFlatOnZValue(Vector3D[] points);

    /// <summary>
    /// Writes interleaved X, Y pairs and drops Z; flattened must hold 2 × count values. Points
    /// (1,2,0) and (3,4,0) give [1,2,3,4].
    /// </summary>
    private void FlattenXY(Vector3D[] points, int count, double[] flattened)
    {
        for (var i = 0; i < count; i++)
        {
            flattened[i * 2 + 0] = points[i].X;
            flattened[i * 2 + 1] = points[i].Y;
        }
    }

    /// <summary>
    /// Drops a repeated closing point and maps each pan/tilt point to scene coordinates. It rotates
    /// a copy flat so that its X, Y pairs can be triangulated, then builds a triangle list from the
    /// unrotated scene points at the returned indices. If Earcut finds no triangles, for example
    /// with fewer than three distinct points, it returns a null geometry and a zero vector.
    /// </summary>
    public async Task<(IGeometry, Vector3D)> CalculateFillMeshGeometry(List<Vector2D> points, int? zIndex)
    {
        if (points[0] == points[points.Count - 1])
            points = points.Slice(0, points.Count - 1);

        // Pooled arrays can be larger than requested, hence the [..points.Count] ranges. Each
        // array is returned in a finally, even on the early return.
        var shapePoints = ArrayPool<Vector3D>.Shared.Rent(points.Count);
        try
        {
            for (var i = 0; i < points.Count; i++)
                shapePoints[i] = this.GetCoordsFromPanAndTilt(points[i], zIndex);

            var flattenedPoints = ArrayPool<double>.Shared.Rent(points.Count * 2);
            try
            {
                FlattenXY(this.RotateShapeToFlatOnZValue(shapePoints[..points.Count]), points.Count, flattenedPoints);

                // No hole indices are passed. The result lists vertex positions three per
                // triangle, and they line up with shapePoints because the flattening kept point
                // order.
                var indices = Earcut.Tessellate(flattenedPoints[..(points.Count * 2)], Array.Empty<int>());
                if (indices.Count == 0)
                {
                    return (null!, Vector3D.Zero);
                }

                var triangles = ArrayPool<Vector3D>.Shared.Rent(indices.Count);
                try
                {
                    for (var i = 0; i < indices.Count; i++)
                    {
                        var index = indices[i];
                        triangles[i] = shapePoints[index];
                    }

                    var geometry = await BufferGeometry.CreateAsync(Viewer.Three);
                    // Vertices are repeated for each index rather than shared: a four-point square
                    // gives two triangles and six vertices.
                    geometry.SetFromPoints(triangles[..indices.Count].Select(v => v).ToArray());

                    return (geometry, triangles[0]);
                }
                finally
                {
                    ArrayPool<Vector3D>.Shared.Return(triangles);
                }
            }
            finally
            {
                ArrayPool<double>.Shared.Return(flattenedPoints);
            }
        }
        finally
        {
            ArrayPool<Vector3D>.Shared.Return(shapePoints);
        }
    }

    /// <summary>
    /// Creates the material on the first request for a colour and returns the cached instance
    /// afterwards.
    /// </summary>
    public async Task<MeshBasicMaterial> GetMeshBasicMaterial(Colour colour)
    {
        if (!this.meshMaterialsByColour.TryGetValue(colour, out var result))
        {
            result = await colour.ToMeshBasicMaterial(this.Viewer.Three);
            this.meshMaterialsByColour.Add(colour, result);
        }

        return result;
    }

    /// <summary>
    /// lineWidth must be non-null: its value forms the key, while the nullable itself goes to the
    /// material factory.
    /// </summary>
    public async Task<LineBasicMaterial> GetLineBasicMaterial(Colour colour, double? lineWidth)
    {
        var meshKey = Tuple.Create(colour, lineWidth!.Value);
        if (!this.lineMaterialsByColourAndWidth.TryGetValue(meshKey, out var result))
        {
            result = await colour.ToLineBasicMaterial(this.Viewer.Three, lineWidth);
            this.lineMaterialsByColourAndWidth.Add(meshKey, result);
        }

        return result;
    }

    /// <summary>
    /// Disposes the semaphore and every cached material, then empties both caches.
    /// </summary>
    public void Dispose()
    {
        this.semaphoreSlim.Dispose();
        foreach (var mesh in this.meshMaterialsByColour.Values)
            mesh.Dispose();
        this.meshMaterialsByColour.Clear();
        foreach (var line in this.lineMaterialsByColourAndWidth.Values)
            line.Dispose();
        this.lineMaterialsByColourAndWidth.Clear();
    }
}
