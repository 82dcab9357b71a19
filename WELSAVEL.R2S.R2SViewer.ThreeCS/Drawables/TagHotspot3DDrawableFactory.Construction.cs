using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class TagHotspot3DDrawableFactory
    {
        /// <summary>
        /// Creates the factory of a viewer. Markers that scale to the zoom keep their size in pixels (flat images);
        /// the others have a size in the scene and turn to face the camera.
        /// </summary>
        public TagHotspot3DDrawableFactory(R2SViewerInterop r2sViewerInterop, string viewerId, bool shouldScaleToZoom,
            Func<ICamera> getCameraFunc, Func<string, double, Task<IGeometry>> getIconFunc,
            Func<TagDatasetId?, string> getIconResourceNameFunc, Func<TagDatasetId?, TagDatasetColoursModel> getColoursFunc)
        {
            R2SViewerInterop = r2sViewerInterop;
            viewerInterop = r2sViewerInterop;
            Three = r2sViewerInterop.Three;
            this.viewerId = viewerId;
            this.shouldScaleToZoom = shouldScaleToZoom;
            // Only markers with a size in the scene turn to face the camera. Markers sized in
            // pixels never do.
            shouldBillboard = !shouldScaleToZoom;
            this.getCameraFunc = getCameraFunc;
            this.getIconFunc = getIconFunc;
            this.getIconResourceNameFunc = getIconResourceNameFunc;
            this.getColoursFunc = getColoursFunc;

            // Pixel mode gives 24 and 16, spatial mode 12 and 8.
            BaseShapeSize = shouldScaleToZoom ? PixelSize : SpatialSize;
            IconSize = shouldScaleToZoom ? PixelIconSize : SpatialIconSize;

            // The badge sits on the marker's corner: a ring a twelfth of the marker thick round a disc.
            BadgeOuterRadius = BaseShapeSize * 0.3;
            BadgeBorderThickness = BaseShapeSize / 12d;
            // Worked for 24: outer 7.2, border 2, inner 5.2, font 9.6. For 12: outer 3.6, border
            // 1, inner 2.6, font 4.8.
            BadgeInnerRadius = BadgeOuterRadius - BadgeBorderThickness;
            BadgeFontSize = BaseShapeSize * 0.4;
        }

        /// <summary>
        /// Same as Build, but typed as the interface.
        /// </summary>
        public async Task<IHotspotMarker> CreateDrawableFor(TagHotspot tagHotspot, Vector3D position)
        {
            return await Build(tagHotspot, position);
        }
    }
}
