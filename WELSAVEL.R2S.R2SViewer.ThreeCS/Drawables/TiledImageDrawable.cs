/*
 * Base for a tiled image that keeps its child drawables inside one container scene. The container
 * is added to or removed from a target scene as a single unit. Add and Remove change the child
 * list before awaiting the scene change, so the list is already updated even if that call fails.
 */
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public abstract partial class TiledImageDrawable(Scene container) : IDrawable, ITileContainer, IAsyncDisposable
    {
        private readonly List<IDrawable> children = [];

        public virtual Scene Container { get; } = container;

        public System.Collections.Generic.IEnumerable<IDrawable> Children => children;

        public async Task Add(IDrawable drawable)
        {
            children.Add(drawable);
            await drawable.AddToThreeScene(Container);
        }
        public async Task Remove(IDrawable drawable)
        {
            children.Remove(drawable);
            await drawable.RemoveFromThreeScene(Container);
        }

        public async Task AddToThreeScene(Scene targetScene)
        {
            // The whole container goes into the target scene, carrying along any children added to
            // it earlier.
            await targetScene.Add(Container);
        }

        public virtual async ValueTask DisposeAsync()
        {
            await Container.DisposeAsync();
        }

        public async Task RemoveFromThreeScene(Scene scene)
        {
            await scene.Remove(Container);
        }

        /// <summary>
        /// The angle is taken in radians, like the fixed quarter turn (Math.PI / 2) about X that
        /// follows it. Both rotations run on every call.
        /// </summary>
        public async Task RotateToPov(double angle)
        {
            await Container.RotateZ(angle);
            await Container.RotateX(Math.PI / 2);
        }
    }
}
