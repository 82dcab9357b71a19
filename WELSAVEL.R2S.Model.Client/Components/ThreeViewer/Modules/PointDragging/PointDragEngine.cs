/*
 * Holds the state of one point drag and coordinates the viewer, the on-screen drag control and
 * subscribers. BeginDrag records the start and original positions, switches the viewer to static
 * mode and shows a control; the plan-view flag tells the control which kind it is. During the
 * drag, drawables set new positions on the engine and call OnMouseMoveBase to keep the control at
 * the point. EndDrag hides the control, clears the positions and restores normal mode.
 * SelectTranslationLines makes the current position the new origin, updates the point-dragging
 * layer and raises TranslationLineSelectedChanged.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging.Drawables;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Numerics;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;

public partial class PointDragEngine
{
	private ThreeCS.Scene TargetScene { get; }
	public IPointSelectionViewer Viewer
	{
		get => this.viewer;
		set
		{
			this.viewer = value;
			// Initialize runs on every assignment, even when the same viewer is set again.
			this.Initialize();
		}
	}
	public PointDragControl PointDragControl { get; private set; }
	public Vector3D? OriginalNdcPosition => this.originalPosition;
	public Vector3D? Position { get; private set; }

	/// <summary>
	/// A drag counts as active only when dragging mode is on and a position exists.
	/// </summary>
	public virtual bool IsDragActive => IsDraggingModeActive && Position.HasValue;

	public virtual bool IsDraggingModeActive
	{
		get => this.isDraggingModeActive;
		set
		{
			this.isDraggingModeActive = value;
			// The viewer must be assigned before this setter runs, because the setter dereferences
			// it to switch the mode.
			this.viewer.Mode = value ? ViewerMode.Static : ViewerMode.Normal;
		}
	}

	private Vector3D? position;
	private Vector2D? ndcPosition;
	private Vector3D? originalPosition;
	private IPointSelectionViewer viewer;
	private PointDragControl pointDragControl;
	private bool isDraggingModeActive;
	private EventHandler<Vector3D?> positionChangedAfterDrag;
	private EventHandler<bool> translationLineSelectedChanged;
	public event EventHandler<Vector3D?> PositionChangedAfterDrag
	{
		add { this.positionChangedAfterDrag = (EventHandler<Vector3D?>)Delegate.Combine(this.positionChangedAfterDrag, value); }
		remove { this.positionChangedAfterDrag = (EventHandler<Vector3D?>)Delegate.Remove(this.positionChangedAfterDrag, value); }
	}

	public event EventHandler<bool> TranslationLineSelectedChanged
	{
		add { this.translationLineSelectedChanged = (EventHandler<bool>)Delegate.Combine(this.translationLineSelectedChanged, value); }
		remove { this.translationLineSelectedChanged = (EventHandler<bool>)Delegate.Remove(this.translationLineSelectedChanged, value); }
	}

	public async Task BeginDrag(Vector3D? position)
	{
		// A second BeginDrag during a drag, or a null position, is ignored, so the first drag's
		// origin is kept.
		if (this.IsDraggingModeActive || !position.HasValue)
		{
			return;
		}
		this.Position = position;
		this.originalPosition = position;
		this.IsDraggingModeActive = true;
		this.PointDragControl = new PointDragControl(this.Viewer.View.ViewMode == ViewMode.Plan);
		// The viewer is cast to ThreeViewer, so a viewer of another type makes this cast throw.
		await this.PointDragControl.ShowControl((ThreeViewer)this.Viewer, this);
	}

	public async Task OnMouseMoveBase()
	{
		// Each check guards the cast of Position and the call on the control after EndDrag or
		// before BeginDrag.
		if (this.IsDraggingModeActive && this.Position != null && this.PointDragControl != null)
		{
			await this.PointDragControl.UpdateControlPosition((Vector3D)this.Position, (ThreeViewer)this.Viewer);
		}
	}

	public async Task EndDrag()
	{
		if (this.IsDraggingModeActive)
		{
			if (this.PointDragControl != null)
			{
				await this.PointDragControl.HideControl((ThreeViewer)this.Viewer, this.TargetScene);
			}
			// Clearing Position makes IsDragActive false even before the mode flag is reset.
			this.Position = null;
			this.originalPosition = null;
			this.IsDraggingModeActive = false;
		}
	}
	public async Task SelectTranslationLines(bool selected)
	{
		// Later moves are measured from where the point is now, not from where the drag began.
		this.originalPosition = this.Position;
		await this.Viewer.LayerManager.Update(this.Viewer.Scene.Perspective3DCamera, Layer.PointDragging, !selected);
		// Subscribers are notified only after the layer update has finished.
		this.translationLineSelectedChanged?.Invoke(this, selected);
	}
}
