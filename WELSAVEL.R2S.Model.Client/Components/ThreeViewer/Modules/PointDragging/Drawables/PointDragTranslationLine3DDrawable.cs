/*
 * Moves a dragged point along one translation line in a 3D view by converting the mouse offset
 * into a world-space move. Create accepts any axis, including Z. On each mouse move during an
 * active drag, OnMouseMove gathers the camera position, the camera yaw and the mouse movement
 * since the drag began. PointDragUtility.GetPointDragMovementVector combines these with the drag
 * start centre, the current position and the zoom to produce the new position for the engine.
 * Afterwards, OnMouseMoveBase moves the drag control to that position.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Mathematics;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using System;
using System.Numerics;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging.Drawables;

internal partial class PointDragTranslationLine3DDrawable : PointDragTranslationLineDrawable
{
	public override ThreeCS.Scene TargetScene { get; }
	public override Layer Layer { get; }
	private readonly PointDragEngine pointDragEngine;
	public override double ConeOffset { get; }
	public static async Task<PointDragTranslationLine3DDrawable> Create(ThreeViewer viewer, ThreeCS.Three three, R2SScene scene, TranslationLineAxisEnum axis, int colour, PointDragEngine engine)
	{
		await Task.CompletedTask;
		return new PointDragTranslationLine3DDrawable(viewer, three, scene, axis, colour, engine);
	}

	public override async Task OnMouseMove(System.Numerics.Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs)
	{
		if (this.pointDragEngine.IsDragActive && this.startMouseCoordinate.HasValue)
		{
			eventArgs.IsHandled = true;
			var cameraPosition = this.pointDragEngine.Viewer.View.Position;
			// The view yaw is converted from radians to degrees before it is wrapped as the camera
			// orientation.
			var cameraOrientation = new CameraOrientation(Radians.ToDegrees(this.pointDragEngine.Viewer.View.Yaw));
			var mouseMovement = new MouseMovement(this.startMouseCoordinate.Value, deltaMouseNdcPosition);

			// Position.Value cannot throw here, because IsDragActive already requires Position to
			// have a value.
			this.pointDragEngine.SetPositionAfterDrag(
					PointDragUtility.GetPointDragMovementVector(
						cameraOrientation,
						mouseMovement,
						cameraPosition,
						this.pointDragEngine.PointDragControl.DragStartCenter,
						this.pointDragEngine.Position.Value,
						this.pointDragEngine.Viewer.View.Zoom,
						this.Axis)
					);
			await this.OnMouseMoveBase();
		}
	}
}
