/*
 * Makes 3D asset hotspot markers. The constructor stores the interop, the camera accessor and the
 * icon lookups, and CreateDrawableFor hands each hotspot and its position to the shared creation
 * routine. Whether a marker gets a border depends only on its asset type.
 */
using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class AssetHotspot3DDrawableFactory {
	/// <summary>
	/// The camera is taken as a function, so each call can read the camera current at that moment
	/// instead of one fixed here.
	/// </summary>
	public AssetHotspot3DDrawableFactory(R2SViewerInterop r2sViewerInterop, Func<ICamera> getCameraFunc,
		Func<string, double, Task<IGeometry>> getIconFunc, Func<AssetType, AssetClassId, string> getIconResourceNameFunc) {
		R2SViewerInterop = r2sViewerInterop;
		viewerInterop = r2sViewerInterop;
		Three = r2sViewerInterop.Three;
		this.getCameraFunc = getCameraFunc;
		this.getIconFunc = getIconFunc;
		this.getIconResourceNameFunc = getIconResourceNameFunc;
	}

	public async Task<IHotspotMarker> CreateDrawableFor(Hotspot hotspot, Vector3D position) {
		return await CreateAsync(hotspot, position);
	}

	/// <summary>
	/// Markers of assets the viewer opens as images or point clouds get a border; documents, equipment and folders do not.
	/// </summary>
	private static bool ShouldGenerateBorder(AssetType assetType) {
		// Eight asset types get a border; any type not listed falls to the default and gets none.
		return assetType switch {
			AssetType.Image or AssetType.Spherical or AssetType.Panorama or AssetType.Plan or AssetType.Plan3D
				or AssetType.PointCloud or AssetType.CameraViewpointHemisphere or AssetType.WaterfallCameraViewpoint => true,
			_ => false,
		};
	}
}
