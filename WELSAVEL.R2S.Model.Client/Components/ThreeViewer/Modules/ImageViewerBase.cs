/*
 * Base for image viewers that hold an asset, its tile metadata and its hotspot and markup engines.
 * CalculateAndSetImageDimensions reads the asset's internal file records to build per-face,
 * per-level tile counts and pixel sizes, and hands the counts to the TileManager, so TileManager
 * must be set first. LoadFaceForLevel takes the files for one sub-asset, level and face, works out
 * each tile's coverage and queues the tiles with the TileManager under a cancellation token.
 * Derived classes decide which faces a level loads through LoadLevel. The project reload methods
 * rebuild markup and measurements in the viewer's scene.
 */
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.WebServiceContracts;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Pages;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Modules;
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using System.Drawing;
using ThreeCS.Math;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using ThreeCS.Cameras;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages;
using ThreeCS;
using PNextThreeLoader;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules
{
    public abstract partial class ImageViewerBase : IHotspotViewer, IMarkupViewer
    {
        #region Events

        public event EventHandler<EventArgs> Loaded;

        public event EventHandler<ExceptionEventArgs> LoadingExceptionCaught;

        #endregion Events

        #region Properties

        /// <summary>
        /// Starts as a fresh token source, so a token can be taken before any load has been
        /// started.
        /// </summary>
        internal System.Threading.CancellationTokenSource Cts { get; set; } = new();

        public virtual Asset Asset { get; protected set; }

        public virtual AssetView AssetView
        {
            get; set;
        }

        public virtual AssetFileInfo AssetFileInfo
        {
            get;
            set;
        }

        public virtual BoundingBox AssetBoundingBox
        {
            get;
            set;
        }

        public virtual int FullWidth
        {
            get;
            set;
        }

        public virtual int FullHeight
        {
            get;
            set;
        }

        public virtual int NumberOfLevels
        {
            get;
            set;
        }

        /// <summary>
        /// Indexed as [face][level]; X holds the column count and Y the row count.
        /// </summary>
        internal Point[][] TileCountByFaceThenLevel { get; set; }

        /// <summary>
        /// The outer array is sized by face count in CalculateAndSetImageDimensions and is filled
        /// through SetImageDimensions.
        /// </summary>
        internal Point[][] ImageDimensionsByFaceThenLevel { get; set; }

        /// <summary>
        /// Keyed by (subAssetIndex, level, face), the same tuple order LoadFaceForLevel builds.
        /// </summary>
        internal ILookup<Tuple<int, int, int>, InternalFileInfo> FilesBySubAssetLevelandFaceLookup { get; set; }

        public Three Three { get; protected set; }

        public virtual ThreeViewer Viewer { get; protected set; }

        public virtual ITileManager TileManager { get; protected set; }

        public virtual ViewerHotspotEngine ViewerHotspotEngine { get; protected set; }

        public ViewerMarkupEngine ViewerMarkupEngine { get; protected set; }

        #endregion Properties

        #region methods

        internal abstract void LoadLevel(int level, System.Threading.CancellationToken ct);

        protected void LoadFaceForLevel(int subAssetIndex, int level, int face, System.Threading.CancellationToken ct)
        {

            // With no file info there is nothing to look up, so the call ends quietly instead of
            // throwing.
            if (AssetFileInfo == null)
            {
                return;
            }
            int tileBaseWidth = AssetFileInfo.TileBaseWidth;
            int tileBaseHeight = AssetFileInfo.TileBaseHeight;

            // Check for cancellation before any expensive operations
            ct.ThrowIfCancellationRequested();

            //get tiles to visit for a given subasset (internal file, in docum terms) + level + face
            var internalFilesForFace = FilesBySubAssetLevelandFaceLookup[Tuple.Create(subAssetIndex, level, face)].Select((fileInfo) => new TileInfo(fileInfo, tileBaseWidth, tileBaseHeight)).ToList();
            // An ILookup yields an empty sequence for a missing key, so a combination with no
            // files ends here and nothing is queued.
            if (internalFilesForFace.Count == 0)
            {
                return;
            }

            // Check for cancellation before intersection calculations
            foreach (TileInfo ti in internalFilesForFace)
            {
                ct.ThrowIfCancellationRequested();
                var tileX = ti.TilePosition.XIndex;
                var tileY = ti.TilePosition.YIndex;
                // Coverage takes the row (YIndex) before the column (XIndex).
                ti.Coverage = GetCoverageOfTile(face, level, tileY, tileX, ct);
            }
            //Queue the tiles to render
            try
            {
                // Only a cancellation raised while queueing is swallowed; the
                // ThrowIfCancellationRequested checks above still throw to the caller.
                TileManager.QueueTiles(internalFilesForFace, ct);
            }
            catch (OperationCanceledException)
            {
                // Expected when token is cancelled
            }
        }

        internal void CalculateAndSetImageDimensions()
        {
            // calculate number of levels
            //get all ifs grouped by level
            var levels = AssetFileInfo.InternalFiles
                .Where(inf => inf.FaceNumber != null).OrderBy(inf => inf.FaceNumber)
                .ThenBy(inf => inf.Level)
                .ThenBy(inf => inf.XIndex).ThenBy(inf => inf.YIndex)
                .Select(inf => (Face: inf.FaceNumber ?? 0, Level: inf.Level ?? 0, Col: inf.XIndex ?? 0, Row: inf.YIndex ?? 0, TileWidth: inf.ImageDimensions?.Width ?? 0, TileHeight: inf.ImageDimensions?.Height ?? 0)).ToList();
            // Counts distinct levels across all faces together, e.g. levels 0, 1 and 2 give 3.
            // Each face's inner array is sized by this count.
            NumberOfLevels = levels.Select(l => l.Level).Distinct().Count();
            var overallHeight = 0;
            var overallWidth = 0;
            var entriesByFace = levels.ToLookup(item => item.Face);
            // Face numbers serve directly as array indices, so they must run from 0 to the face
            // count minus 1.
            TileCountByFaceThenLevel = new Point[entriesByFace.Count][];
            ImageDimensionsByFaceThenLevel = new Point[entriesByFace.Count][];
            foreach (var facelevels in entriesByFace)
            {
                var faceId = facelevels.Key;
                TileCountByFaceThenLevel[faceId] = new Point[NumberOfLevels];
                var entriesByLevel = facelevels.ToLookup((layer) => layer.Level);
                foreach (var layer in entriesByLevel)
                {
                    var layerId = layer.Key;
                    var maxCol = layer.Max(e => e.Col);
                    var maxRow = layer.Max(e => e.Row);
                    // The highest zero-based indices give the counts, e.g. a max column of 3 and a
                    // max row of 1 give a 4 by 2 tile grid.
                    TileCountByFaceThenLevel[faceId][layerId] = new(maxCol + 1, maxRow + 1);

                    //calc overall width
                    overallWidth = layer.Where(e => e.Row == 0).Sum(e => e.TileWidth);
                    // Width sums the tiles in row 0 and height sums the tiles in column 0, e.g.
                    // row-0 tiles 256, 256 and 100 wide give 612.
                    overallHeight = layer.Where(e => e.Col == 0).Sum(e => e.TileHeight);
                    SetImageDimensions(faceId, layerId, new(overallWidth, overallHeight));
                }
            }
            TileManager.TileCountByFaceThenLevel = TileCountByFaceThenLevel;
            // These totals are overwritten on every pass. Lookup groups keep the sorted order, so
            // the full size is the last level of the highest-numbered face.
            FullHeight = overallHeight;
            FullWidth = overallWidth;
        }
        /// <summary>
        /// Passes a view mode change on to the markup engine. The mode value itself is not used.
        /// </summary>
        private async void Viewer_ViewModeChanged(object s, ViewMode e)
        {
            await ViewerMarkupEngine.Mode3dChanged();
        }

        /// <summary>
        /// Reload markup polygons from the current project
        /// </summary>
        /// <returns></returns>
        protected async Task ReloadMarkupsFromProject(Project currentProject)
        {
            if(currentProject is not null && ViewerMarkupEngine is not null && Asset is not null)
            {
                // A default token can never be cancelled, so the markup reload always runs to the
                // end.
                CancellationToken ct = new();
                // The project's polygons and lines are copied into lists before they are handed to
                // the markup engine.
                List<MarkupPolygon> projectPolygons = [ .. await currentProject.Markups.GetPolygonsForAsset(Asset)];
                List<MarkupLine> projectLines = [.. await currentProject.Markups.GetLinesForAsset(Asset)];
                await ViewerMarkupEngine.ReloadMarkup(projectPolygons, projectLines, Viewer.Scene, ct);
            }


        }

        /// <summary>
        /// Reload all measurements from the current project
        /// </summary>
        /// <returns></returns>
        protected async Task ReloadMeasurementsForProject(Project currentProject)
        {
            // Does nothing unless there is a project, a measurement engine and an asset.
            if(currentProject is not null && Viewer.ViewerMeasurementEngine is not null && Asset is not null)
            {
                List<Measurement> projectMeasurements = [..await currentProject.Measurements.GetMeasurementsForAsset(Asset)];
                await Viewer.ViewerMeasurementEngine.ReloadMeasurement(projectMeasurements, Viewer.Scene);
            }
               
        }

        #endregion methods
    }
}
