using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Mathematics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ThreeCS;
using ThreeCS.Extras;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class FaceDrawable : IDrawable, IAsyncDisposable
    {
        readonly List<TileImageDrawable> children;
        readonly CubeFaces face;
        readonly Object3D faceObject;
        bool isDisposed;

        public CubeFaces Face { get; }
        public Object3D FaceObject { get; }

        public bool IsDisposed { get; private set; }

        public async Task Add(TileImageDrawable item)
        {
            // The tile is tracked before its mesh joins FaceObject, so RemoveAsync and
            // DisposeAsync can find it.
            children.Add(item);

            await FaceObject.Add(item.Mesh);
        }

        /// <summary>
        /// This will add all the Three.js child objects to the scene.
        /// This will be called when the FaceDrawable is added to the scene graph. 
        /// </summary>
        public async Task AttachThreeObjectToSceneAsync(Scene targetScene)
        {
            // Add the FaceObject to the scene
            await targetScene.Add(FaceObject);
        }

        /// <summary>
        /// This will clean up the scene prior to the drawable being removed as a result of a LOD change
        /// This will remove all the child TileImageDrawables from the scene graph.
        /// </summary>
        public async Task DetachThreeObjectFromSceneAsync(Scene scene)
        {
            // Removing FaceObject takes the tile meshes with it. The tiles are not disposed here,
            // so the face can be added again.
            await scene.Remove(FaceObject);
        }

        /// <summary>
        /// This will clean up the Drawable data, for example destroying Threejs objects
        /// This happens when a drawable is removed
        /// This will cascade the disposal to all child TileImageDrawable objects.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // Tiles are disposed before FaceObject, which holds their meshes.
            foreach (var child in children)
                await child.DisposeAsync();

            await FaceObject.DisposeAsync();
            // The flag is set only after every disposal has finished.
            IsDisposed = true;
        }

        public async Task RemoveAsync(TileImageDrawable item)
        {
            // Remove matching children from the scene graph
            var deletedItems = children.Where(x => x.LineOfSightIdentifier.NormalisedLineOfSightIdentifier == item.LineOfSightIdentifier.NormalisedLineOfSightIdentifier).ToList();

            foreach (var deletedItem in deletedItems)
            {
                children.Remove(deletedItem);
                // The mesh leaves FaceObject before its tile is disposed.
                await FaceObject.Remove(deletedItem.Mesh);

                // Destroy Three.js objects
                await deletedItem.DisposeAsync();
            }
        }
    }

}
