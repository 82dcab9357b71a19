using WELSAVEL.R2S.Core.DataTransfer;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;

public partial class PointDragEngine
{
	/// <summary>
	/// The older name of <see cref="BeginDrag"/>.
	/// </summary>
	public Task StartPointDragging(Vector3D? position) => this.BeginDrag(position);

	/// <summary>
	/// The older name of <see cref="EndDrag"/>.
	/// </summary>
	public Task StopDragging() => this.EndDrag();

	/// <summary>
	/// The older name of <see cref="SelectTranslationLines"/>.
	/// </summary>
	public Task TranslationLineSelectionChanged(bool selected) => this.SelectTranslationLines(selected);

	/// <summary>
	/// Forgets a drag in progress, for a new viewer.
	/// </summary>
	private void Initialize()
	{
		// This sets the field, not IsDraggingModeActive, so the viewer's mode is left as it is.
		this.Position = null;
		this.originalPosition = null;
		this.ndcPosition = null;
		this.isDraggingModeActive = false;
	}

	/// <summary>
	/// Sets where the dragged point is now, and so where the next drag starts from; the control follows it.
	/// </summary>
	public void SetStartingPosition(Vector3D? position)
	{
		// A null position is ignored and the previous one is kept.
		if (position is null)
		{
			return;
		}

		this.Position = position;
		this.originalPosition = position;
		// Not awaited. It moves the control only while dragging mode is active.
		_ = this.OnMouseMoveBase();
	}

	/// <summary>
	/// Sets the dragged point from a 3D drag and tells the listeners.
	/// </summary>
	public void SetPositionAfterDrag(Vector3D position)
	{
		this.Position = position;
		this.positionChangedAfterDrag?.Invoke(this, position);
	}

	/// <summary>
	/// Sets the dragged point from a drag on a plan (in half normalised device coordinates, as the control gives them)
	/// and tells the listeners.
	/// </summary>
	public void SetNdcPositionAfterDrag(Vector2D? ndcPosition)
	{
		if (ndcPosition is null)
		{
			return;
		}

		this.ndcPosition = ndcPosition;
		// The halves are doubled, for example (0.25, -0.1) becomes (0.5, -0.2). Z is kept from the
		// current Position, or is 0 when there is none.
		this.Position = new Vector3D(ndcPosition.Value.X * 2, ndcPosition.Value.Y * 2, this.Position?.Z ?? 0);
		this.positionChangedAfterDrag?.Invoke(this, this.Position);
	}
}
