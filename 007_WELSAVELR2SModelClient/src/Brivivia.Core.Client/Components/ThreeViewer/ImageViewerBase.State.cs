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

        protected void TileManagerOnRedrawRequested(object sender, System.EventArgs e)
        {
            Viewer.RequestRedraw();
        }

        /// <summary>
        /// Works out the tiles of the asset's image and queues the coarsest level, which the view shows first.
        /// </summary>
        protected System.Threading.Tasks.Task CreateThreeScene(System.Threading.CancellationToken ct)
        {
            CalculateAndSetImageDimensions();
            LoadLevel(0, ct);
            NotifyLoaded();
            Viewer.RequestRedraw();
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
