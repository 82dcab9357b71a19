/*
 * Renders a measurement between two points as a thin, open-ended cylinder mesh in a three.js
 * scene. It also draws a dashed right-angle guide when a selected, non-projection line rises or
 * falls noticeably. While the line is unlocked, SetPreviousPosition fixes the first point on its
 * first call and moves the second point on every call. Once locked, Redraw and Update rebuild it
 * with zoom-scaled width and end padding. Each rebuild removes the old objects from TargetScene,
 * draws fresh ones and adds them back; subclasses supply the target scene, width and padding.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

internal abstract partial class MeasurementLineDrawable : IDrawable, IUpdateable
{
    private readonly MeasurementLine measurementLine;
    private readonly Layer layer;
    private Mesh? line;
    private Line? angleLine;
    private bool isAddedToScene;
    private Vector3D? previousPoint1;
    private Vector3D? previousPoint2;
    private ThreeViewer threeViewer;
    private double previousScale;
    private bool isDirty;
    private readonly global::ThreeCS.Three three;
    private readonly R2SScene scene;

    protected abstract Scene TargetScene { get; }
    protected abstract float GetLineWidth(bool isProjection);
    protected abstract float GetHeightPadding(bool isProjection);
    /// <summary>
    /// Projection mode depends only on the layer, and it switches the width and padding lookups and
    /// suppresses the angle guide.
    /// </summary>
    private bool isProjection => this.layer == Layer.ProjectionQueryShown;
    internal Vector3D? Point1 { get; private set; }
    internal Vector3D? Point2 { get; private set; }
    protected ThreeViewer Viewer { get; private set; }
    public double DrawDistance { get; set; }
    public bool IsLocked { get; set; }
    public global::ThreeCS.Three Three => this.three;
    public R2SScene Scene => this.scene;

    private async Task AddToThreeScene(Scene targetScene)
    {
        // The flag stops a repeated call from adding the same objects twice, and
        // RemoveFromThreeScene clears it.
        if (!this.isAddedToScene)
        {
            await targetScene.Add(this.line);
            if (this.angleLine is not null)
                await targetScene.Add(this.angleLine);
            this.isAddedToScene = true;
        }
    }

    private async Task CreateAngleGuides()
    {
        // When both Z values are equal, both branches pick Point2, so the higher and lower
        // positions coincide.
        Vector3D lowerPosition, higherPosition;
        if (Point1!.Value.Z > Point2!.Value.Z)
        {
            higherPosition = Point1!.Value;
        }
        else
        {
            higherPosition = Point2!.Value;
        }

        if (Point2!.Value.Z > Point1!.Value.Z)
        {
            lowerPosition = Point1!.Value;
        }
        else
        {
            lowerPosition = Point2!.Value;
        }

        // The three vertices form an L that drops from the higher point to the lower point's
        // height, then runs across to the lower point; for (0,0,5) and (3,4,1) the corner is
        // (0,0,1).
        var coords = new List<Vector3D>
        {
            higherPosition,
            new Vector3D(higherPosition.X, higherPosition.Y, lowerPosition.Z),
            lowerPosition
        };

        var angleLineMaterial = await LineDashedMaterial.CreateAsync(Three, 0.1, 0.05, 0xFFFFFF, Blending.NormalBlending, false, true);

        var geometry = await BufferGeometry.CreateAsync(Three);
        // Vertices are stored relative to the first one and the line is then positioned there, so
        // the object's origin sits at the higher point.
        geometry.SetFromPoints(coords.Select(n => n - coords[0]).ToArray());

        this.angleLine = await Line.CreateAsync(Three, geometry, angleLineMaterial);
        this.angleLine.SetPosition(coords[0]);
        // Dashed materials need per-vertex line distances, and without them the dashes are not
        // laid out along the path.
        await this.angleLine.ComputeLineDistances();
        this.angleLine.Layers!.Set((int)layer);
    }

    public async Task DrawLine()
    {
      var drawPosition1 = GetDrawPosition(Point1!.Value);
      var drawPosition2 = GetDrawPosition(Point2!.Value);

      float zoomScale = GetZoomScale(isProjection);
      float lineWidth = GetLineWidth(isProjection) * zoomScale;
      // Padding shortens the cylinder at both ends and applies only to locked lines.
      float heightPadding = IsLocked ? GetHeightPadding(isProjection) * zoomScale : 0;

      // Only the geometry and material are freed here; Redraw and SetPreviousPosition detach the
      // old mesh from the scene before calling this.
      if (this.line is not null)
      {
        await this.line.Geometry!.DisposeAsync();
        await this.line.Material!.DisposeAsync();
      }

      this.line = await GetCylinderBetweenPoints(this.measurementLine.CurrentColour, this.measurementLine.CurrentOpacity, GetDrawPosition(Point1!.Value), GetDrawPosition(Point2!.Value), lineWidth, heightPadding);
      var pointerInteractiveIdentifier = new PointerInteractiveIdentifier(this.measurementLine.Id, this.layer, "MeasurementLine");
      // Tags the JavaScript mesh with the measurement's Id, layer and a type name so a pointer hit
      // can be traced back to this measurement.
      await Three.SetAsync(this.line.Reference, "pointerInteractiveIdentifier", pointerInteractiveIdentifier);
      this.line.Layers!.Set((int)layer);

      // The guide needs a selected, non-projection line whose draw positions differ in height by
      // more than 0.05.
      if (!isProjection && this.measurementLine.IsSelected && Math.Abs(drawPosition1.Z - drawPosition2.Z) > 0.05)
      {
        await CreateAngleGuides();
      }
    }

    /// <summary>
    /// Cylinder height is the point distance minus padding at each end, so a distance of 10 with
    /// padding 0.5 gives a height of 9.
    /// </summary>
    private async Task<Mesh> GetCylinderBetweenPoints(int colour, double opacity, Vector3D point1, Vector3D point2, float lineWidth, float heightPadding)
    {
      // create the cylinder material
      var material = await MeshBasicMaterial.CreateAsync(Three, colour, null, Blending.NormalBlending, false, true, opacity, Side.FrontSide);

      // create the cylinder
      var cylinderGeometry = await CylinderGeometry.CreateAsync(Three, lineWidth, lineWidth, (Vector3D.Distance(point1, point2) - heightPadding * 2), 8, 1, true);
      var line = await Mesh.CreateAsync(Three, cylinderGeometry, material);

      #region Pan Tilt
      var normalizedPointsDiff = Vector3D.Normalize(point2 - point1);

      // When the points coincide the direction is 0/0, so X is NaN; rotation and position are then
      // skipped and the mesh stays at the origin.
      if (double.IsFinite(normalizedPointsDiff.X))
      {
        var sphericalCoord = SphericalCoordinate.FromVector3D(normalizedPointsDiff);

        Vector3D rotation = new Vector3D(sphericalCoord.Tilt, Math.PI / 2, -sphericalCoord.Pan);

        await line.SetRotation(rotation, "ZXY");

        // Cylinder geometry is centred on its origin, so placing it at the midpoint makes it span
        // both points.
        Vector3D middle = (point1 + point2) / 2;
        line.SetPosition(middle);
      }
      #endregion

      return line;
    }

    /// <summary>
    /// The angle guide is disposed and nulled here because DrawLine recreates it only if its
    /// conditions still hold.
    /// </summary>
    private async Task RemoveFromThreeScene(Scene scene)
    {
      await scene.Remove(this.line!);
      if (this.angleLine is not null)
      {
        await scene.Remove(this.angleLine);
        await this.angleLine.Geometry!.DisposeAsync();
        await this.angleLine.Material!.DisposeAsync();
        this.angleLine = null;
      }

      this.isAddedToScene = false;
    }

    public async Task Redraw()
    {
        // Only locked lines are rebuilt here, while unlocked ones change through
        // SetPreviousPosition.
        if (!IsLocked)
            return;

        if (this.line is not null)
        {
            await this.RemoveFromThreeScene(this.TargetScene);
        }

        await this.DrawLine();
        await this.AddToThreeScene(this.TargetScene);
    }

    public async ValueTask SetPreviousPosition(Vector3D position)
    {
        if (IsLocked)
            return;

        if (this.line is not null)
        {
            await RemoveFromThreeScene(this.TargetScene);
        }

        // The first call fixes Point1 and every call moves Point2, so the first draw has zero
        // length.
        if (this.Point1 is null)
            this.Point1 = position;

        this.Point2 = position;

        await this.DrawLine();
        await this.AddToThreeScene(this.TargetScene);
    }

    public async Task Update()
    {
        // Per-update refresh is just Redraw, so it leaves unlocked lines untouched.
        await Redraw();
    }
}
