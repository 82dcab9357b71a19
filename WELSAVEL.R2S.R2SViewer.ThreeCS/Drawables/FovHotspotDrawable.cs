/*
 * Keeps a field-of-view cone and a group object in a Three scene in step with flags for field of
 * view, orientation, origin and view mode. When any flag is set, Update has TryUpdateMesh take the
 * objects out of the scene, lets UpdateCone rebuild the cone and reposition the group, and adds
 * them back. It then turns the cone about the origin by the change in orientation and clears every
 * flag.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using System;
using System.Threading.Tasks;
using ThreeCS;
using DTO = WELSAVEL.R2S.Model.DataTransfer;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables {
	public partial class FovHotspotDrawable : IDrawable, IUpdateable {
		#region [ Fields ]

		private readonly Three three;
		private readonly Layer layer;
		private Mesh baseShapeFillMesh;
		private Mesh baseShapeBorderMesh;
		private Mesh fovConeMesh;
		private Object3D groupObject;

		private readonly IMaterial baseShapeFillMaterialPointCloud;
		private readonly IMaterial fovConeMaterial;

		private double fieldOfView;
		private bool fieldOfViewChanged;

		private double orientation;
		private bool orientationChanged;

		ViewMode? viewMode;
		private bool viewModeChanged;
		/// <summary>
		/// Orientation the current cone has already been turned to; for example, orientation 1.0
		/// after 0.4 gives a turn of 0.6.
		/// </summary>
		private double lastSeenOrientation;
		private Vector3D? origin;
		private double fovLength;
		private bool originChanged;
		private Scene targetScene;
		private double scale;
		private double drawDistance;
		/// <summary>
		/// Guards against adding or removing the objects twice.
		/// </summary>
		private bool isAddedToScene;
		#endregion

		#region [ Properties ]

		public Three Three { get => three; }

		public Layer Layer { get => layer; }

		public Mesh BaseShapeFillMesh { get => baseShapeFillMesh; set => baseShapeFillMesh = value; }

		public Mesh BaseShapeBorderMesh { get => baseShapeBorderMesh; set => baseShapeBorderMesh = value; }

        public Mesh FovConeMesh { get => fovConeMesh; set => fovConeMesh = value; }

        public Object3D GroupObject { get => groupObject; set => groupObject = value; }

		#endregion

		#region [ Methods ]

		public async Task AddToThreeScene(Scene targetScene) {
			// Nothing is added until a cone exists, so the group never enters the scene alone.
			if (isAddedToScene || FovConeMesh == null) {
				return;
			}
			await targetScene.Add(GroupObject);
			await targetScene.Add(FovConeMesh);
			isAddedToScene = true;
		}

		public async Task RemoveFromThreeScene(Scene scene) {
			if (!isAddedToScene) {
				return;
			}
			if (GroupObject != null) {
				await scene.Remove(GroupObject);
			}
			if (FovConeMesh != null) {
				await scene.Remove(FovConeMesh);
			}
			isAddedToScene = false;
		}

		private async Task UpdateCone() {
			if (viewModeChanged) {
				if (viewMode == ViewMode.PointCloud) {
					// Scale zero hides the group in point-cloud mode while it stays in the scene.
					await GroupObject.SetScale(0d);
				} else {
					await GroupObject.SetScale(0.2f);
				}
			}
			// A change of only orientation or view mode keeps the existing cone.
			if (!fieldOfViewChanged && !originChanged) {
				return;
			}
			double length = fovLength;
			double radius = GetConeBaseRadius(fieldOfView, length);
			ConeGeometry geometry = await ConeGeometry.CreateAsync(Three, radius, length, 32);
			FovConeMesh = await Mesh.CreateAsync(Three, geometry, fovConeMaterial);
			await FovConeMesh.SetScale(scale);
			await FovConeMesh.RotateZ(-Math.PI);
			// After the half turn the tip points down, so raising the centre by half the scaled
			// length puts the tip at the origin; length 10 with scale 2 lifts it by 10.
			FovConeMesh.SetPosition(origin.Value.X, origin.Value.Y + scale * length / 2d, origin.Value.Z);
			GroupObject.SetPosition(origin.Value.X, origin.Value.Y, origin.Value.Z);
			FovConeMesh.Layers.Set(25);
			// The new cone is unrotated, so the next turn applies the whole orientation.
			lastSeenOrientation = 0d;
		}

		private async Task TryUpdateMesh() {
			if (!fieldOfViewChanged && !orientationChanged && !originChanged && !viewModeChanged) {
				return;
			}
			// On the first pass there is no cone yet, so removal is skipped.
			if (FovConeMesh != null) {
				await RemoveFromThreeScene(targetScene);
			}
			await UpdateCone();
			await AddToThreeScene(targetScene);
		}

		public async Task Update() {
			await TryUpdateMesh();
			// Turns only by the difference, since the cone keeps earlier turns; origin must have a
			// value and a cone must exist.
			await FovConeMesh.RotateAboutPoint(origin.Value, Vector3D.UnitZ, orientation - lastSeenOrientation);
			lastSeenOrientation = orientation;
			// Clearing after both the rebuild and the turn means the next call does nothing unless
			// a flag is raised again.
			orientationChanged = false;
			fieldOfViewChanged = false;
			originChanged = false;
			viewModeChanged = false;
		}

		#endregion
	}
}
