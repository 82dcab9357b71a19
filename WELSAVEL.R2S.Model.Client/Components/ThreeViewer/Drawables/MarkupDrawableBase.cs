/*
 * Builds the scene object for one markup item and adds it to or removes it from a scene. The
 * constructor stores the markup engine, its viewer's Three instance and the markup. CreateMarkup
 * makes an empty root Object3D, passes it to the subclass's CreateMarkupObject, and stores the
 * result as Object3D, which the scene add and remove methods use. Subclasses build their shapes
 * with the protected helpers, which turn pan/tilt points into coordinates and get materials
 * through the markup engine. CreateMarkup must run before the scene methods, because Object3D
 * stays unset until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using ThreeCS;
using ThreeCS.Geometries.Primitives;
using ThreeCS.Infrastructure;
using ThreeCS.Materials;
using ThreeCS.Objects;
using ThreeCS.Utilities;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;

public abstract class MarkupDrawableBase<T>: IDrawable
{
    protected MarkupDrawableBase(ViewerMarkupEngine markupEngine, T markup)
    {
        MarkupEngine = markupEngine;
        Three = markupEngine.Viewer.Three;
        // A null markup throws here, so Markup is never null after construction.
        Markup = markup ?? throw new ArgumentNullException(nameof(markup));
    }

    internal ViewerMarkupEngine MarkupEngine { get; }
    public Three Three { get; }
    public T Markup { get; }
    public Object3D Object3D { get; set; }

    public async Task AddToThreeScene(Scene scene)
    {
        await scene.Add(Object3D);
    }
        
    public async Task RemoveFromThreeScene(Scene scene)
    {
        await scene.Remove(Object3D);
    }

    protected async Task CreateMarkup()
    {
        var root = await Object3D.CreateAsync(Three);
        // Object3D becomes whatever the subclass returns, which need not be the root passed in.
        Object3D = await CreateMarkupObject(root); 
    }
        
    protected abstract Task<Object3D> CreateMarkupObject(Object3D markupObject);

    protected async Task<Line> CreateLine(List<Vector2D> points, int? lineColour, double? lineWidth, int? zIndex)
    {
        var coords = points
            .Select(row => MarkupEngine.GetCoordsFromPanAndTilt(row, zIndex))
            .ToList();

        // A nonzero colour gets full alpha added, so 0x00FF00 becomes 0xFF00FF00. Zero stays 0,
        // which means alpha 0, and null is passed on as null.
        var col = GetColour(lineColour is { } lineColourValue
            ? (uint?)(lineColourValue != 0 ? lineColourValue + 0xFF000000 : 0)
            : null, true);

        var lineMaterial = await MarkupEngine.GetOrCreateLineBasicMaterial(col, lineWidth);
        var geometry = await BufferGeometry.CreateAsync(Three);
        // Vertices are stored relative to the first coordinate, and the line is then placed at
        // that coordinate. An empty points list makes coords[0] throw.
        geometry.SetFromPoints(coords.Select(c => c - coords[0]).ToArray());
        var line = await Line.CreateAsync(Three, geometry, lineMaterial);
        line.SetPosition(coords[0]);
        return line;
    }

    protected async Task<Line> CreateFillLines(List<Vector2D> points, int? zIndex)
    {
        // The fill outline always uses opaque red (0xFFFF0000) at width 1.
        var col = GetColour(
            0xFF0000u + 0xFF000000,
            true);
        var lineMaterial = await MarkupEngine.GetOrCreateLineBasicMaterial(col, 1);
        var meshGeometryAndOffset = await MarkupEngine.GenerateMeshGeometry(points, zIndex);
        // Returns null when the engine produces no geometry, so callers must handle a null result.
        if (meshGeometryAndOffset.BufferGeometry == null) return null;
        var line = await Line.CreateAsync(Three, meshGeometryAndOffset.BufferGeometry, lineMaterial);
        line.SetPosition(meshGeometryAndOffset.Vector3);
        return line;
    }
        
    protected async Task<Mesh> CreateFillMesh(bool isFilled, uint? fillColour, List<Vector2D> points, int zIndex)
    {
        var col = GetColour(fillColour, isFilled);
        var meshBasicMaterial = await MarkupEngine.GetOrCreateMeshBasicMaterial(col);
        var meshGeometryAndOffset = await MarkupEngine.GenerateMeshGeometry(points, zIndex);
        if (meshGeometryAndOffset.BufferGeometry == null) return null;
        var mesh = await Mesh.CreateAsync(Three, meshGeometryAndOffset.BufferGeometry, meshBasicMaterial);
        mesh.SetPosition(meshGeometryAndOffset.Vector3);
        return mesh;
    }

    private static Colour GetColour(uint? inputColour, bool isFilled)
    {
        var colour = Colour.FromArgb(inputColour);
        // When isFilled is false, opacity and RGB are both zeroed, giving fully transparent black.
        // When it is true, the decoded colour is kept unchanged.
        colour.Opacity = isFilled ? colour.Opacity : 0;
        colour.Rgb = isFilled ? colour.Rgb : 0;
        return colour;
    }
}
