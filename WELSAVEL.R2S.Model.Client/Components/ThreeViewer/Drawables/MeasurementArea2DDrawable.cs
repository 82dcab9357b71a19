/*
 * Draws a measurement area as a flat filled mesh in the overlay 2D scene of the shared Three.js
 * tree. The mesh is built from the area's display points, colour and opacity. It is then tagged
 * with a pointer identifier and the area's layer and added to the overlay scene. Update, Draw and
 * Redraw follow the same path: return when locked, take out any existing mesh, build a new one,
 * then add it. The isAddedToScene flag keeps the add step from running twice for one mesh.
 */
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables
{
    internal class MeasurementArea2DDrawable : IDrawable, IUpdateable
    {
        private readonly MeasurementArea measurementArea;
        private readonly Layer layer;
        private readonly bool isProjection;

        /// <summary>
        /// Null until the first rebuild; AddToThreeScene and RemoveFromThreeScene rely on it being
        /// set.
        /// </summary>
        private Mesh? area;
        /// <summary>
        /// True from an add until the next remove.
        /// </summary>
        private bool isAddedToScene;

        protected ThreeViewer Viewer { get; private set; }
        protected Scene TargetScene { get; }

        /// <summary>
        /// Gets or sets the distance from a given plane to cut.
        /// </summary>
        public double DrawDistance { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the scene is locked and should not update.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// Gets a Three, representing a tree of shared objects loaded in Three.js
        /// </summary>
        public Three Three { get; }

        public R2SScene Scene { get; }

        private MeasurementArea2DDrawable(MeasurementArea measurementArea, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, bool isProjection)
        {
            this.measurementArea = measurementArea;
            Viewer = viewer;
            Three = three;
            Scene = scene;
            // Every scene add and remove made by the rebuild methods targets this overlay 2D
            // scene, fixed at construction.
            TargetScene = Scene.Overlay2DScene;
            this.layer = layer;
            this.isProjection = isProjection;
        }

        private async Task<Mesh> GetMesh()
        {
            // Side.Front renders only the front face of the shape.
            var material = await MeshBasicMaterial.CreateAsync(Three, measurementArea.CurrentColour, opacity: measurementArea.CurrentOpacity, side: Side.Front);

            // Create geometry
            var shape = await Shape.CreateAsync(Three, measurementArea.GetDisplayPoints());

            var geometry = await ShapeGeometry.CreateAsync(Three, shape);
            await geometry.ComputeBoundingBox();

            var mesh = await Mesh.CreateAsync(Three, geometry, material);

            return mesh;
        }

        private async Task DrawMesh()
        {
            // Replaces the field with a fresh mesh, so any old one must already be out of the
            // scene; every caller removes it first.
            area = await GetMesh();

            // Carries the area's Id, its layer and the kind "MeasurementArea" as a property on the
            // JavaScript mesh object.
            var pointerInteractiveIdentifier = new PointerInteractiveIdentifier(measurementArea.Id, layer, "MeasurementArea", null, "", null, null);
            await Three.SetAsync(area.Reference, "pointerInteractiveIdentifier", pointerInteractiveIdentifier);

            // In Three.js, Set makes the mesh a member of this layer index alone.
            area.Layers.Set((int)layer);
        }

        public async Task Update()
        {
            if (IsLocked)
            {
                return;
            }

            // On the first call area is null, so there is nothing to remove yet.
            if (area != null)
            {
                await RemoveFromThreeScene(TargetScene);
            }

            await DrawMesh();

            await AddToThreeScene(TargetScene);
        }

        public async ValueTask Draw()
        {
            if (IsLocked)
            {
                return;
            }

            if (area != null)
            {
                await RemoveFromThreeScene(TargetScene);
            }

            await DrawMesh();

            await AddToThreeScene(TargetScene);
        }

        public async Task Redraw()
        {
            if (IsLocked)
            {
                return;
            }

            if (area != null)
            {
                await RemoveFromThreeScene(TargetScene);
            }

            await DrawMesh();

            await AddToThreeScene(TargetScene);
        }

        public async Task AddToThreeScene(Scene scene)
        {
            if (!isAddedToScene)
            {
                // Relies on a rebuild having set area first.
                await scene.Add(area!);
                isAddedToScene = true;
            }
        }

        public async Task RemoveFromThreeScene(Scene scene)
        {
            await scene.Remove(area!);
            // Clears the flag even if the mesh was not in the scene, so the next add goes ahead.
            isAddedToScene = false;
        }

        // The area is redrawn when its lines change, so there is nothing to follow per frame.
        public Task Update(IView view, SimulationTime time) => Task.CompletedTask;

        public static async Task<MeasurementArea2DDrawable> CreateAsync(MeasurementArea measurementArea, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, bool isProjection)
        {
            // Creation makes no Three.js calls; the mesh is first built by Draw, Update, Redraw or
            // SetPosition.
            await Task.CompletedTask;

            return new MeasurementArea2DDrawable(measurementArea, viewer, three, scene, layer, isProjection);
        }

        /// <summary>
        /// The older name of <see cref="CreateAsync"/>.
        /// </summary>
        public static Task<MeasurementArea2DDrawable> Create(MeasurementArea measurementArea, ThreeViewer viewer, Three three, R2SScene scene, Layer layer, bool isProjection) =>
            CreateAsync(measurementArea, viewer, three, scene, layer, isProjection);

        /// <summary>
        /// Makes the area's mesh from the corners of the area.
        /// </summary>
        public async Task SetPosition()
        {
            if (area != null)
            {
                await RemoveFromThreeScene(TargetScene);
            }

            // Unlike Draw, this does not add the new mesh back, so it stays out of the scene until
            // AddToThreeScene is called.
            await DrawMesh();
        }
}
}
