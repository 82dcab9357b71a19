namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules
{
    public abstract partial class ImageViewerBase
    {
        /// <summary>
        /// Whether the viewer shows flat images (plans, photos) rather than spherical ones.
        /// </summary>
        public bool IsFlat { get; set; }

        public bool IsSpherical => !IsFlat;

        /// <summary>
        /// Whether the viewer shows an asset.
        /// </summary>
        public bool HasFocus => Asset != null;

        /// <summary>
        /// Loads the markups of the asset from the project again (after another page changed them).
        /// </summary>
        public Task RefreshMarkups(Project currentProject) => ReloadMarkupsFromProject(currentProject);

        /// <summary>
        /// Loads the measurements of the asset from the project again (after another page changed them).
        /// </summary>
        public Task RefreshMeasurements(Project currentProject) => ReloadMeasurementsForProject(currentProject);

        /// <summary>
        /// Tells the listeners that loading the asset failed.
        /// </summary>
        protected void NotifyLoadingExceptionCaught(System.Exception exception)
        {
            LoadingExceptionCaught?.Invoke(this, new WELSAVEL.R2S.Core.Client.Utility.ExceptionEventArgs { Ex = exception });
        }

        /// <summary>
        /// Tells the listeners that the asset is shown.
        /// </summary>
        protected void NotifyLoaded()
        {
            Loaded?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the tile manager's redraw requests to the viewer.
        /// </summary>
        protected void TileManagerOnRedrawRequested(object sender, System.EventArgs e)
        {
            Viewer.RequestRedraw();
        }

        /// <summary>
        /// Works out the tiles of the asset's image and queues the coarsest level, which the view shows first.
        /// </summary>
        protected System.Threading.Tasks.Task CreateThreeScene(System.Threading.CancellationToken ct)
        {
            // Keyed by (sub-asset, level, face), with a missing sub-asset or level treated as 0.
            // Files without a face number are left out.
            FilesBySubAssetLevelandFaceLookup = AssetFileInfo.InternalFiles
                .Where(file => file.FaceNumber != null)
                .ToLookup(file => System.Tuple.Create(file.SubAssetIndex ?? 0, file.Level ?? 0, file.FaceNumber ?? 0));
            CalculateAndSetImageDimensions();
            LoadLevel(0, ct);
            NotifyLoaded();
            Viewer.RequestRedraw();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Keeps the size (in pixels) of a face's image at a level.
        /// </summary>
        private void SetImageDimensions(int face, int level, System.Drawing.Point size)
        {
            // The array for a face is created on first use and sized to NumberOfLevels. The level
            // must be below that.
            ImageDimensionsByFaceThenLevel[face] ??= new System.Drawing.Point[NumberOfLevels];
            ImageDimensionsByFaceThenLevel[face][level] = size;
        }

        /// <summary>
        /// Gets the part of a face (0 to 1 across and down) a tile covers.
        /// </summary>
        private System.Drawing.RectangleF GetCoverageOfTile(int face, int level, int row, int column, System.Threading.CancellationToken ct)
        {
            // Cancellation is checked before any lookup.
            ct.ThrowIfCancellationRequested();
            var tileCount = TileCountByFaceThenLevel[face][level];
            // Max(…, 1) treats a zero tile count as a single tile covering the whole face. With 4
            // columns the width is 0.25, and column 2 starts at 0.5.
            var width = 1f / System.Math.Max(tileCount.X, 1);
            var height = 1f / System.Math.Max(tileCount.Y, 1);
            return new System.Drawing.RectangleF(column * width, row * height, width, height);
        }
}
}
