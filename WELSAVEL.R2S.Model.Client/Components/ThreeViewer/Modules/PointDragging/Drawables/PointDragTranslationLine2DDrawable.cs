/*
 * Moves a dragged point along the X or Y translation line in a 2D view by working in NDC space.
 * Create accepts only the X and Y axes. On each mouse move, OnMouseMove takes the offset from the
 * mouse coordinate where the drag started. It scales that offset by the client aspect ratio for X
 * only and divides it by the view zoom. It hands the new position to the drag engine, then lets
 * OnMouseMoveBase move the drag control.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using System;
using System.Numerics;
using System.Threading.Tasks;
using ThreeCS.Math;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging.Drawables;

internal sealed partial class PointDragTranslationLine2DDrawable : PointDragTranslationLineDrawable
{
	public override ThreeCS.Scene TargetScene { get; }
	public override Layer Layer { get; }
	private readonly PointDragEngine pointDragEngine;
	protected override float SizeScalingFactor { get; }
	public override double ConeOffset { get; }
	public static async Task<PointDragTranslationLine2DDrawable> Create(TranslationLineAxisEnum axis, ThreeViewer viewer, ThreeCS.Three three, R2SScene scene, int colour, PointDragEngine engine)
	{
		// The method does no asynchronous work, so the returned task is already complete.
		await Task.CompletedTask;
		if (axis == TranslationLineAxisEnum.Z)
		{
			// A 2D drag only moves within the plane, so a Z translation line is rejected before
			// construction.
			throw new InvalidOperationException("2D Drawable cannot have a Z axis");
		}
		return new PointDragTranslationLine2DDrawable(viewer, three, scene, axis, colour, engine);
	}

	public override async Task OnMouseMove(System.Numerics.Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs)
	{
		// Outside an active drag with a recorded start point, the event stays unhandled for other
		// listeners.
		if (this.pointDragEngine.IsDragActive && this.startMouseCoordinate.HasValue)
		{
			eventArgs.IsHandled = true;
			var mouseMovement = deltaMouseNdcPosition - this.startMouseCoordinate;
			var originalPosition = this.pointDragEngine.OriginalNdcPosition;
			if (!originalPosition.HasValue)
			{
				// The event is already marked handled here, so an unset origin swallows the move
				// without repositioning anything.
				return;
			}
			var scale = this.clientRect.Width / this.clientRect.Height;
			if (Axis == TranslationLineAxisEnum.X)
			{
				// Only X changes. With a 1600x800 client (scale 2), a mouse offset of 0.1 and zoom
				// 2, the halved original X gains 0.1*2/2/2 = 0.05.
				this.pointDragEngine.SetNdcPositionAfterDrag(new WELSAVEL.R2S.Core.DataTransfer.Vector2D(originalPosition.Value.X / 2 + (mouseMovement.Value.X * scale) / 2 / this.Viewer.View.Zoom, originalPosition.Value.Y / 2));
			}
			else
			{
				// Y is not scaled by the aspect ratio; only the zoom divides the offset.
				this.pointDragEngine.SetNdcPositionAfterDrag(new WELSAVEL.R2S.Core.DataTransfer.Vector2D(originalPosition.Value.X / 2, originalPosition.Value.Y / 2 + (mouseMovement.Value.Y) / 2 / this.Viewer.View.Zoom));
			}

			await this.OnMouseMoveBase();
		}
	}
}
