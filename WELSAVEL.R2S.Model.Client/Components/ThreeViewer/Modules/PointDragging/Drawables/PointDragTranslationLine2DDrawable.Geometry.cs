/*
 * Draws a point drag arrow on the plan's 2D overlay. Its sizes are scaled down by a factor of 8,
 * and its end points are turned into screen coordinates of the flat image. The base class calls
 * these overrides for line width, padding, cylinder length and position, and cone position.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging.Drawables;

internal sealed partial class PointDragTranslationLine2DDrawable
{
	private PointDragTranslationLine2DDrawable(ThreeViewer viewer, ThreeCS.Three three, R2SScene scene, TranslationLineAxisEnum axis, int colour, PointDragEngine engine)
		: base(viewer, three, scene, axis, colour)
	{
		pointDragEngine = engine;
		TargetScene = scene.Overlay2DScene;
		Layer = Layer.PointDragging;
		// The factor must be set before ConeOffset, which divides by it: 0.05 / 8 = 0.00625.
		SizeScalingFactor = 8;
		ConeOffset = 0.05 / SizeScalingFactor;
	}

	/// <summary>
	/// For example 0.01 / 8 = 0.00125.
	/// </summary>
	protected override float GetLineWidth() => 0.01f / SizeScalingFactor;

	// The cone at the end makes up the rest of the arrow's length.
	protected override float GetHeightPadding() => (float)ConeOffset;

	/// <summary>
	/// The cylinder is shortened by the cone's padding. For example, points 1 apart with padding
	/// 0.00625 give 0.99375. Points closer than the padding give 0 rather than a negative length.
	/// </summary>
	protected override double GetArrowHeight(Vector3D point1, Vector3D point2, double heightPadding) =>
		System.Math.Max(Vector3D.Distance(point1, point2) - heightPadding, 0);

	// The cone sits on the end of the cylinder, which is centred on its own origin.
	protected override Vector3D GetArrowheadPosition() =>
		new Vector3D(0, Vector3D.Distance(new Vector3D(0, 0, 0), Height!.Value) / 2, 0);

	/// <summary>
	/// The cylinder is placed at the midpoint of its two end points.
	/// </summary>
	protected override Vector3D GetCylinderPosition(Vector3D point1, Vector3D point2) =>
		(point1 + point2) / 2;

	/// <summary>
	/// When the plan point cannot be converted, the unconverted point is drawn instead.
	/// </summary>
	protected override Vector3D GetDrawPosition(Vector3D point) =>
		PlanCoordinateHelpers.ConvertPlanXYZToNDC(Viewer.FlatImageViewer, point) ?? point;

	/// <summary>
	/// Forwards to the base factory, which takes the axis first.
	/// </summary>
	public static Task<PointDragTranslationLine2DDrawable> Create(ThreeViewer viewer, ThreeCS.Three three, R2SScene scene, TranslationLineAxisEnum axis, int colour, PointDragEngine engine) =>
		Create(axis, viewer, three, scene, colour, engine);
}
