namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages
{
    using Microsoft.JSInterop;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using WELSAVEL.R2S.Core.DataTransfer;
    using WELSAVEL.R2S.R2SViewer.Core.Mathematics;
    using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
    using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
    using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
    using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

    /// <summary>
    /// Responsible for loading and hosting tile textures used in 3D visualization scenarios.
    /// </summary>
    /// <remarks>The TileManager class coordinates the retrieval, storage, and management of image tiles for
    /// rendering in 3D environments. It maintains dictionaries of loaded tiles and FaceDrawable containers, and
    /// passes a DotNetObjectReference to itself when loading tile images.</remarks>
    public partial class TileManager : ITileManager
    {
        /// <summary>
        /// Base render order for tiles. Each level adds to it, so deeper levels draw over coarser
        /// ones.
        /// </summary>
        private const int DefaultTileNegativeRenderOrder = -900;
        /// <summary>
        /// Only one TidyParentChildren runs at a time, so child counts from concurrent JS callbacks
        /// are not lost.
        /// </summary>
        private readonly SemaphoreSlim tidyParentSemaphore = new(1, 1);
        /// <summary>
        /// Loaded tiles by position, with how many of their children have loaded. An entry leaves
        /// when that tile is removed as a parent.
        /// </summary>
        private readonly Dictionary<WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages.TilePosition, (TileImageDrawable Drawable, int LoadedChildCount)> tileChildLoadedProgress = [];
        private readonly bool isSpherical;
        private ThreeCS.MeshBasicMaterial backgroundMaterial;
        private ThreeCS.MeshBasicMaterial backgroundMaterialTransparent;
        private readonly Dictionary<CubeFaces, FaceDrawable> facesByFaceNumber;
        private readonly DotNetObjectReference<TileManager> dotNetObjectReference;
        /// <summary>
        /// A null drawable means the quad is still being made.
        /// </summary>
        private Dictionary<string, (TileInfo TileInfo, TileImageDrawable? LoadedTileDrawable)> loadedTileReferenceDictionary;

        /// <summary>
        /// Occurs when the drawing is updated and requires a redraw.
        /// </summary>
        public event EventHandler<EventArgs> RedrawRequested;

        /// <summary>
        /// Occurs when a tile image has been successfully loaded.
        /// </summary>
        public event EventHandler<TileInfo> TileImageLoaded;
        
        /// <summary>
        /// Occurs when a tile has been added to the 3D scene.
        /// </summary>
        internal event EventHandler<TileAddedToSceneEventArgs> TileAddedToScene;

        private event EventHandler<TileTextureLoadErrorEventArgs> TextureLoadError;
        
        /// <summary>
        /// Gets the number of tiles for each face and level in the tile pyramid.
        /// </summary>
        /// <remarks>This property is used internally by the tile management system to determine tile
        /// layout for panoramic or spherical images. It is not intended for direct use in most scenarios.</remarks>
        public Point[][] TileCountByFaceThenLevel { get; set; }

        /// <summary>
        /// Gets the tile container that manages the collection of tiles for rendering.
        /// </summary>
        public ITileContainer Container { get; }

        /// <summary>
        /// Gets the EXR loader used for loading high dynamic range (HDR) image data for tiles.
        /// </summary>
        public ThreeCS.Loaders.ExrLoader ExrLoader { get; }

        /// <summary>
        /// Gets the cache used for tile geometry resources.
        /// </summary>
        /// <remarks>The geometry cache stores reusable geometry objects for tiles to optimize rendering
        /// performance. Use this property to access or manage cached geometry for tile mapping operations.</remarks>
        public TileGeometryCache TileGeometryCache { get; }

        /// <summary>
        /// Gets the tile loader used to load and manage tile image data.
        /// </summary>
        public virtual TileLoader TileLoader { get; }

        /// <summary>
        /// Gets the Three.js API instance used for 3D rendering operations.
        /// </summary>
        public ThreeCS.IThree Three { get; }

        /// <summary>
        /// Gets the interop interface used for communication with the R2S Viewer.
        /// </summary>
        public R2SViewerInterop R2SViewerInterop { get; }

        /// <summary>
        /// Asynchronously creates and adds a tile drawable to the face given by the tile position.
        /// </summary>
        /// <remarks>If the face has already been disposed, the method returns null and no exception is
        /// thrown.</remarks>
        /// <param name="tileInfo">Contains information about the tile to be added, including its position and coverage.</param>
        /// <param name="level">The zoom or depth level of the tile within the tiling scheme. Used to set the render order.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the <see cref="T:TileImageDrawable">
        /// </see> that was added to the face, or null if the face has been disposed.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the face number of the tile is not valid for the current scene.</exception>
        private async Task<TileImageDrawable> AddQuad(TileInfo tileInfo, int? level)
        {
            // Determine the tile's face
            CubeFaces faceNumber = (CubeFaces)tileInfo.TilePosition.FaceNumber;
            // A face number not present in the container throws.
            if (!this.facesByFaceNumber.TryGetValue(faceNumber, out FaceDrawable face))
            {
                throw new System.InvalidOperationException("Invalid face number for scene.");
            }

            // Do not add quad if face has been disposed
            if (face.IsDisposed)
            {
                // Callers treat null as "nothing added".
                return null;
            }

            // Calculate the relative mesh position within the face container "spherical cap" or the W x H of the photosphere
            float photosphereWidth = this.TileLoader.ImageAspectRatio; // W
            float halfPhotosphereWidth = photosphereWidth * 0.5f;
            // Centres the tile inside a plane W wide, from -W/2 to W/2. For W = 2, left 0.5 and
            // width 0.5, this gives -1 + 0.5 + 1 = 0.5, which is the middle of 0..1.
            float translateX = -halfPhotosphereWidth + (tileInfo.Coverage.Width * halfPhotosphereWidth) + (float)(tileInfo.Coverage.Left * photosphereWidth);
            // Plane spans -0.5 to 0.5 vertically with top at 0.5. For top 0 and height 0.5, this
            // gives 0.5 - 0.25 = 0.25.
            float translateY = 0.5f - (tileInfo.Coverage.Height / 2) - tileInfo.Coverage.Top;
            double translateZ = -0.5;
            Vector3D position = new Vector3D(translateX, translateY, translateZ);

            // Create the tile quad for geometry
            TileImageDrawable drawable = await this.CreateTileQuad(tileInfo, level, face, position);

            // Raise added event
            var eventHandler = this.TileAddedToScene;
            // The handler is copied first so it cannot turn null between the check and the call.
            if (eventHandler != null)
            {
                TileAddedToSceneEventArgs e = new TileAddedToSceneEventArgs(drawable, level, face, drawable.Geometry, position);
                eventHandler.Invoke(this, e);
            }

            return drawable;
        }

        /// <summary>
        /// Asynchronously creates a new tile drawable and adds it to the specified face.
        /// </summary>
        /// <remarks>If a background tile image is generated for the tile, it is automatically associated
        /// with the main tile drawable.</remarks>
        /// <param name="tileInfo">The tile metadata describing the tile's position, coverage, and other relevant details.</param>
        /// <param name="level">The optional level of detail for the tile, used to set the render order.</param>
        /// <param name="faceDrawable">The face drawable to which the new tile will be added. Must not be null.</param>
        /// <param name="position">The position at which to add the tile drawable within the face.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the newly created <see
        /// cref="TileImageDrawable"/> instance.</returns>
        private async Task<TileImageDrawable> CreateTileQuad(TileInfo tileInfo, int? level, FaceDrawable faceDrawable, Vector3D position)
        {
            ThreeCS.IThree three = this.Three;

            // Create a new texture for this tile
            ThreeCS.ITexture texture;
            // AddTile casts the texture back to DataTexture when IsHdr is set, so the two must
            // agree.
            if (tileInfo.IsHdr)
            {
                // HDR images must use DataTexture
                ThreeCS.DataTexture dataTexture = await three.CreateDataTexture();
                texture = dataTexture;
            }
            else
            {
                texture = await three.CreateTexture();
            }

            // Create geometry for quad
            ThreeCS.PlaneGeometry geometry = await this.TileGeometryCache.GetPlaneGeometryAsync(tileInfo.Coverage, this.TileLoader.ImageAspectRatio);

            // Photosphere tile background will be required to support transparency
            TileImageDrawable backgroundDrawable = null;
            if (!this.isSpherical)
            {
                // Create background mesh using the transparent material
                ThreeCS.Mesh backgroundMesh = await three.CreateMesh(geometry, this.backgroundMaterialTransparent);
                backgroundMesh.SetPosition(position);
                // Layer 1 for sub asset 0, layer 2 for all others. Tile and background use the
                // same layer.
                backgroundMesh.Layers.Set(tileInfo.TilePosition.SubAssetIndex == 0 ? 1 : 2);
                // Background takes base + 2·level and its tile base + 2·level + 1. At level 2 that
                // is -896 and -895, so each tile draws just over its own background and under the
                // next level.
                await this.Three.SetAsync(backgroundMesh, "renderOrder", DefaultTileNegativeRenderOrder + (level * 2));
                backgroundDrawable = new TileImageDrawable(tileInfo, null, this.backgroundMaterial, backgroundMesh, geometry, false);

                await faceDrawable.Add(backgroundDrawable);
            }

            // Create the tile material and mesh
            var quadMaterial = await ThreeCS.MeshBasicMaterial.CreateAsync((ThreeCS.Three)three, color: 0xFFFFFF, texture, blending: ThreeCS.Blending.Normal, depthTest: false, transparent: true, 0);
            ThreeCS.Mesh mesh = await three.CreateMesh(geometry, quadMaterial);

            // Register a callback when the mesh is rendered
            await mesh.SubscribeToOnBeforeRender(this.R2SViewerInterop.Reference, tileInfo.TilePosition.SubAssetIndex, tileInfo.TilePosition.Level, tileInfo.TilePosition.FaceNumber, tileInfo.TilePosition.XIndex, tileInfo.TilePosition.YIndex);

            mesh.SetPosition(position);
            mesh.Layers.Set(tileInfo.TilePosition.SubAssetIndex == 0 ? 1 : 2);
            // The spherical tiles need a little pullback to ensure seam is optimal
            await three.SetAsync(mesh, "renderOrder", DefaultTileNegativeRenderOrder + ((this.isSpherical ? level : (level * 2) + 1)));

            TileImageDrawable drawable = new TileImageDrawable(tileInfo, texture, quadMaterial, mesh, geometry, true);

            // Link background renderer to foreground drawable
            if (backgroundDrawable != null)
            {
                drawable.BackgroundTile = backgroundDrawable;
            }

            await faceDrawable.Add(drawable);
            return drawable;
        }

        /// <summary>
        /// Initializes the TileManager instance asynchronously, preparing material resources for tile rendering.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token that can be used to cancel the initialization operation.</param>
        /// <returns>A task that represents the asynchronous initialization operation.</returns>
        public async Task Initialise(CancellationToken cancellationToken = default)
        {
            // Must run before AddTile for non-spherical assets, otherwise background meshes are
            // made with null materials.
            this.backgroundMaterial = await ThreeCS.MeshBasicMaterial.CreateAsync((ThreeCS.Three)this.Three, color: 0x3D3F43, null, ThreeCS.Blending.Normal, depthTest: false, transparent: true, 1);
            this.backgroundMaterialTransparent = await ThreeCS.MeshBasicMaterial.CreateAsync((ThreeCS.Three)this.Three, color: 0x3D3F43, null, ThreeCS.Blending.Normal, depthTest: false, transparent: true, 0);
        }

        /// <summary>
        /// Asynchronously adds the specified tile to the scene and starts loading its image.
        /// </summary>
        /// <remarks>Nothing is done if cancellation has already been requested. Errors while creating the
        /// tile quad are reported as texture load errors.</remarks>
        /// <param name="tileInfo">Information about the tile to be added.</param>
        /// <param name="uri">The address of the tile image.</param>
        /// <param name="ct">A cancellation token for loading the tile image.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task AddTile(TileInfo tileInfo, Uri uri, CancellationToken ct)
        {
            // A tile queued again after it was loaded (or while it loads) is in the scene already: its place is taken
            // before the quad is made, so that a second load of it adds no quad of its own
            string key = uri.ToString().ToLowerInvariant();
            // With cancellation already requested, nothing is recorded and nothing is added.
            if (ct.IsCancellationRequested || !this.loadedTileReferenceDictionary.TryAdd(key, (tileInfo, null)))
            {
                return;
            }

            // Get texture and add to scene
            TileImageDrawable drawable;
            try
            {
                drawable = await this.AddQuad(tileInfo, tileInfo.TilePosition.Level);
            }
            catch (OperationCanceledException)
            {
                // Free the key so the tile can be queued again.
                this.loadedTileReferenceDictionary.Remove(key);
                throw;
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Other failures are reported like a failed texture load and are not thrown.
                this.loadedTileReferenceDictionary.Remove(key);
                this.OnTextureLoadError(tileInfo, ex);
                return;
            }

            if (drawable == null)
            {
                // Drawable was not created - nothing to add to scene eg. disposed
                this.loadedTileReferenceDictionary.Remove(key);
                return;
            }
            
            // Endpoint photospheres need the drawable to be tracked
            this.loadedTileReferenceDictionary[key] = (tileInfo, drawable);

            // Use HDR loader if image is HDR/EXR
            if (drawable.TileInfo.IsHdr)
            {
                // Loading finishes in JS, which calls TextureImageLoaded or TextureImageLoadFailed
                // with this address. Those callbacks find the entry by this key.
                await ((ThreeCS.DataTexture)drawable.Texture).SetExrImage(this.dotNetObjectReference, this.ExrLoader, drawable.Material, uri, ct);
            }
            else
            {
                drawable.Texture.SetImage(this.dotNetObjectReference, drawable.Material, drawable.BackgroundTile?.Mesh, this.backgroundMaterial, uri, ct);
            }
        }

        /// <summary>
        /// Asynchronously tidies up the parent tile's children after all child tiles have been loaded.
        /// </summary>
        /// <remarks>This method checks if all child tiles of the parent tile have been loaded and, if
        /// so, removes the parent tile from the scene and requests a redraw.</remarks>
        /// <param name="tileInfo">The tile information object for the tile whose parent children need to be tidied.</param>
        /// <param name="drawable">The drawable object associated with the tile.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        private async ValueTask TidyParentChildren(TileInfo tileInfo, TileImageDrawable drawable)
        {
            await this.tidyParentSemaphore.WaitAsync();
            try
            {
                // Add to child position tracking
                this.tileChildLoadedProgress.TryAdd(tileInfo.TilePosition, (drawable, 0));

                // Check if all child tiles (4 for cubemap projection and 2 for photospheres) have been loaded
                TilePosition? parentTilePosition = tileInfo.GetParentTilePosition();
                if (!parentTilePosition.HasValue)
                {
                    // Tiles with no parent have nothing to tidy.
                    return;
                }

                // Only parents already recorded here are counted.
                if (this.tileChildLoadedProgress.TryGetValue(parentTilePosition.Value, out var parentInfo))
                {
                    parentInfo.LoadedChildCount++;
                    this.tileChildLoadedProgress[parentTilePosition.Value] = parentInfo;

                    // Default to 4 and check if photosphere
                    int requiredChildren = 4;
                    if (!this.isSpherical)
                    {
                        // Both sides are rounded to 3 places so float noise does not make equal
                        // sides differ.
                        decimal tileHeight = Math.Round((decimal)parentInfo.Drawable.TileInfo.Coverage.Height, 3);
                        decimal tileWidth = Math.Round((decimal)parentInfo.Drawable.TileInfo.Coverage.Width * (decimal)this.TileLoader.ImageAspectRatio, 3);
                        if (tileHeight != tileWidth)
                        {
                            // One side under half the other needs 2 children. With aspect ratio 2,
                            // height 0.5 and width 1 compare as 0.5 against 2.0, which gives 2.
                            if (tileHeight < tileWidth / 2 || tileWidth < tileHeight / 2)
                            {
                                requiredChildren = 2;
                            }

                            // Ensure it's not the top or bottom tile for FOV < 180
                            if (this.TileCountByFaceThenLevel != null)
                            {
                                // The tile that is last in both x and y, using face 0's counts at
                                // the parent's level, needs only one child.
                                if (this.TileCountByFaceThenLevel[0][parentTilePosition.Value.Level].X - 1 == parentTilePosition.Value.XIndex && 
                                    this.TileCountByFaceThenLevel[0][parentTilePosition.Value.Level].Y - 1 == parentTilePosition.Value.YIndex)
                                {
                                    requiredChildren = 1;
                                }
                            }
                        }
                    }

                    // Below the required count the parent stays in the scene.
                    if (parentInfo.LoadedChildCount < requiredChildren)
                    {
                        return;
                    }

                    if (!this.facesByFaceNumber.TryGetValue((CubeFaces)parentTilePosition.Value.FaceNumber, out FaceDrawable faceDrawable))
                    {
                        throw new System.InvalidOperationException("Invalid face number for scene.");
                    }

                    // Stop tracking the parent and record it as removed
                    this.tileChildLoadedProgress.Remove(parentTilePosition.Value);
                    this.TileLoader.RemovedParentPositions.Add(parentTilePosition.Value);

                    // Remove parent tile from scene
                    await faceDrawable.Remove(parentInfo.Drawable);

                    // Request a redraw
                    this.RedrawRequested?.Invoke(this, EventArgs.Empty);
                }
            }
            finally 
            { 
                this.tidyParentSemaphore.Release(); 
            }
        }

        /// <summary>
        /// Handles the event when a texture is loaded for a tile.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An object containing the tile, the texture address and the cancellation token.</param>
        private async void OnTileTextureLoaded(object sender, TileTextureLoadedEventArgs e)
        {
            await this.OnTextureLoaded(e.TileInfo, e.TextureUri, e.CancellationToken);
        }
    }
}
