using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;
using System;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables {
	public partial class FovHotspotDrawable {
		public FovHotspotDrawable(Three three, Layer layer, IMaterial baseShapeFillMaterialPointCloud, IMaterial fovConeMaterial,
			Mesh baseShapeFillMesh, Mesh baseShapeBorderMesh, Object3D groupObject, float drawDistance, Scene targetScene) {
			this.three = three;
			this.layer = layer;
			this.baseShapeFillMaterialPointCloud = baseShapeFillMaterialPointCloud;
			this.fovConeMaterial = fovConeMaterial;
			this.baseShapeFillMesh = baseShapeFillMesh;
			this.baseShapeBorderMesh = baseShapeBorderMesh;
			this.groupObject = groupObject;
			this.drawDistance = drawDistance;
			this.targetScene = targetScene;
			// A scale of 1 means no scaling.
			this.scale = 1d;
		}

		/// <summary>
		/// Points the cone: its tip at the origin, turned by the orientation, as wide as the field of view and as long as the length.
		/// </summary>
		/// <param name="requiresRedraw">Whether anything changed and the overlay must be drawn again.</param>
		public void SetPosition(double orientation, double fieldOfView, double length, Vector2D origin, ViewMode viewMode, out bool requiresRedraw) {
			// The origin is placed on the z = 0 plane.
			var newOrigin = new Vector3D(origin.X, origin.Y, 0d);
			// The flags are only ever set here, never cleared, so a change stays flagged through
			// later calls that change nothing.
			orientationChanged |= this.orientation != orientation;
			// A change in length counts as a field of view change, because both set the shape of
			// the cone.
			fieldOfViewChanged |= this.fieldOfView != fieldOfView || fovLength != length;
			originChanged |= this.origin != newOrigin;
			viewModeChanged |= this.viewMode != viewMode;

			this.orientation = orientation;
			this.fieldOfView = fieldOfView;
			fovLength = length;
			this.origin = newOrigin;
			this.viewMode = viewMode;

			// Because the flags persist, requiresRedraw stays true after a change until they are
			// cleared elsewhere.
			requiresRedraw = orientationChanged || fieldOfViewChanged || originChanged || viewModeChanged;
		}

		/// <summary>
		/// The radius of the base of a cone with the given apex angle and height.
		/// </summary>
		private static double GetConeBaseRadius(double fieldOfView, double length) {
			// The angle must be in radians for Math.Tan. Example: a field of view of π/2 and a
			// length of 10 give 10 × tan(π/4) = 10.
			return length * Math.Tan(fieldOfView / 2d);
		}

		public async Task Update(IView view, SimulationTime time) {
			// Nothing is drawn until the first SetPosition has given an origin.
			if (origin is null) {
				return;
			}
			await Update();
		}
	}
}
