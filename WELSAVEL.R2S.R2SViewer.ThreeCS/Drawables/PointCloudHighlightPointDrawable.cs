/*
 * Builds a small translucent green cube through the ThreeCS wrapper to mark a point in a point
 * cloud. CreateAsync makes the material, geometry and mesh in that order, because the mesh needs
 * both. Callers then add the cube to a scene, resize it and dispose of it.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Threading.Tasks;

using Microsoft.JSInterop;

using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class PointCloudHighlightPointDrawable : IDrawable, IAsyncDisposable
    {
        public Mesh Mesh { get; private set; }

        private Mesh? _mesh;

        public static async Task<PointCloudHighlightPointDrawable> CreateAsync(Three three)
        {
            MeshBasicMaterial material = await MeshBasicMaterial.CreateAsync(
                three,
                color: 0x00FF00/* Green*/,
                transparent: true,
                opacity: 0.7f
            );
            BoxGeometry geometry = await BoxGeometry.CreateAsync(
                three,
                0.03,
                0.03,
                0.03
            );
            Mesh tempMesh = await Mesh.CreateAsync(three, geometry, material);
            // With three.js layers, Set puts the mesh on layer 18 alone, so only cameras that
            // enable that layer draw it.
            tempMesh.Layers.Set(18);
            return new PointCloudHighlightPointDrawable(tempMesh);
        }

        public async ValueTask DisposeAsync()
        {
            if (Mesh != null)
            {
                // Dispose Mesh if necessary
                await Mesh.DisposeAsync();
                // Clearing Mesh turns a second DisposeAsync into a no-op, and SetSize does nothing
                // after disposal.
                Mesh = null;
            }
        }

        public async Task AddAsync(Scene targetScene)
        {
            await targetScene.Add(Mesh);
        }

        public async Task RemoveAsync(Scene scene)
        {
            await scene.Remove(Mesh);
        }

        public async ValueTask SetSize(double scale)
        {
            if (Mesh != null)
            {
                // The scale multiplies the 0.03 box edge. For example, a scale of 2 gives edges of
                // 0.06.
                await Mesh.SetScale(scale);
            }
        }
    }
}
