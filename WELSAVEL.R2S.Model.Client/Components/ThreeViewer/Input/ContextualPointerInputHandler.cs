/*
 * Routes clicks, wheel, pointer and mouse-out events to one of two navigation handlers, picked on
 * each event by whether the viewer's asset is flat: 2D pan for flat assets, pan-and-tilt
 * otherwise. Both handlers are built once in the constructor and share the viewer and intersection
 * tester, and only pan-and-tilt also gets the crosshair manager. Every event is dropped while the
 * viewer has no View. A pointer press first closes the right-hand menu, then forwards.
 */
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input {
	/// <summary>
	/// A contextual input handler used in the View where user can navigate depending
	/// on whether if asset is plan or not:
	/// <c>2DPan</c> or <c>Pan and Tilt</c>.
	/// </summary>
	internal class ContextualPointerInputHandler : IPointerInputHandler {
		private readonly ThreeViewer viewer;
		private readonly PanTiltMouseHandler panTiltMouseHandler;
		private readonly Pan2DMouseHandler pan2DMouseHandler;

		/// <summary>
		/// Both handlers are created up front, so a change in IsAssetFlat switches between the same
		/// two instances instead of building new ones.
		/// </summary>
		public ContextualPointerInputHandler(ThreeViewer viewer, WELSAVEL.R2S.R2SViewer.Core.IIntersectionTester intersectionTester, Modules.MeasurementEngine.PointCloudCrossHairManager pointCloudCrossHairManager) {
			this.viewer = viewer;
			this.panTiltMouseHandler = new PanTiltMouseHandler(viewer, intersectionTester, pointCloudCrossHairManager);
			this.pan2DMouseHandler = new Pan2DMouseHandler(viewer, intersectionTester);
		}

		/// <summary>
		/// Read again on every access, so the choice follows IsAssetFlat at the time of each event,
		/// not at construction.
		/// </summary>
		private IPointerInputHandler Current => this.viewer.IsAssetFlat ? this.pan2DMouseHandler : this.panTiltMouseHandler;

		public Task Click(Viewport viewport, MouseEventArgs mouseEventArgs) {
			// With no view there is nothing to navigate, so a completed task is returned and
			// callers can still await it.
			if (this.viewer.View == null) {
				return Task.CompletedTask;
			}
			return this.Current.Click(viewport, mouseEventArgs);
		}

		public Task MouseWheel(Viewport viewport, WheelEventArgs wheelEventArgs) {
			if (this.viewer.View == null) {
				return Task.CompletedTask;
			}
			return this.Current.MouseWheel(viewport, wheelEventArgs);
		}

		public Task MouseOut(Viewport viewport, MouseEventArgs mouseEventArgs) {
			if (this.viewer.View == null) {
				return Task.CompletedTask;
			}
			return this.Current.MouseOut(viewport, mouseEventArgs);
		}

		public async Task PointerDown(Viewport viewport, PointerEventArgs pointerEventArgs) {
			if (this.viewer.View == null) {
				return;
			}
			// Awaited before forwarding, so the menu is closed before the press starts any pan or
			// tilt.
			await this.viewer.CloseRightMenu();
			if (this.viewer.IsAssetFlat) {
				await this.pan2DMouseHandler.PointerDown(viewport, pointerEventArgs);
				return;
			}
			await this.panTiltMouseHandler.PointerDown(viewport, pointerEventArgs);
		}

		/// <summary>
		/// Returns ValueTask, unlike the other events, and passes canPan to the chosen handler
		/// unchanged.
		/// </summary>
		public async ValueTask PointerMove(Viewport viewport, bool canPan, PointerEventArgs pointerEventArgs) {
			if (this.viewer.View == null) {
				return;
			}
			if (this.viewer.IsAssetFlat) {
				await this.pan2DMouseHandler.PointerMove(viewport, canPan, pointerEventArgs);
				return;
			}
			await this.panTiltMouseHandler.PointerMove(viewport, canPan, pointerEventArgs);
		}
	}
}
