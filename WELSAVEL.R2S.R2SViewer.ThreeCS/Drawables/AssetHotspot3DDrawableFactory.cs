/*
 * Builds 3D drawables for asset hotspots. Each CreateAsync call first lazily builds one set of
 * fill, border and label materials plus a circle and two ring geometries, which every hotspot then
 * shares. It then fetches an icon geometry for the hotspot's asset type and class, passes the
 * shared objects, camera and position to AssetHotspot3D, and wraps the result with the layer and
 * hotspot.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class AssetHotspot3DDrawableFactory {
	#region Constants

	// This constant is based on the source texture size and the desired scaling level for the drawn item version of the asset
	private const float SpatialSize = 12f * 2;

	private const float SpatialBorderThickness = 0.8f;
	private const float SpatialBorderHoverThickness = 1f;

	// This constant is based on the source texture size and the desired scaling level for the drawn item version of the asset
	private const float SpatialIconSize = 2.1f * 2;

	private const int BorderColour = 0x1463FF;
	private const int BorderHoverColour = 0x004FEB;

	private const int LabelColour = 0xF2F2F3;

	private const double OuterRadius = 12;
	/// <summary>
	/// With OuterRadius 12, this gives a ring 12 - 11.2 = 0.8 wide, matching
	/// SpatialBorderThickness; the hover radius of 11 gives a width of 1, matching
	/// SpatialBorderHoverThickness.
	/// </summary>
	private const double InnerRadius = 11.2f;
	private const double InnerRadiusHover = 11;
	/// <summary>
	/// The circle and both rings use this segment count, so the border edges line up with the fill
	/// edge.
	/// </summary>
	private const int Segments = 32;

	#endregion

	#region Fields and Properties

	private static readonly Layer layer;
	private bool isInitialised;

	public R2SViewerInterop R2SViewerInterop { get; }
	public Three Three { get; }

	private readonly R2SViewerInterop viewerInterop;
	private Func<ICamera> getCameraFunc;
	private Func<string, double, Task<IGeometry>> getIconFunc; 
	private Func<AssetType, AssetClassId, string> getIconResourceNameFunc;

	// Shared geometries
	private IGeometry BaseShapeFillGeometry { get; set; }

	private IGeometry BaseShapeBorderGeometry { get; set; }
	private IGeometry BaseShapeBorderHoverGeometry { get; set; }

	private IGeometry auxiliaryGeometry1;
	private IGeometry auxiliaryGeometry2;
	private IGeometry auxiliaryGeometry3;

	// Shared materials
	private IMaterial BaseShapeFillMaterial { get; set; }

	private IMaterial BaseShapeFillHoverMaterial { get; set; }
	private IMaterial auxiliaryMaterial1;

	private IMaterial BaseShapeBorderMaterial { get; set; }

	private IMaterial BaseShapeBorderHoverMaterial { get; set; }

	private IMaterial auxiliaryMaterial2;
	private IMaterial auxiliaryMaterial3;
	private IMaterial auxiliaryMaterial4;
	private IMaterial auxiliaryMaterial5;

	private IMaterial LabelMaterial { get; set; }

	private IMaterial LabelHoverMaterial { get; set; }

	private IMaterial auxiliaryMaterial6;

	#endregion

	/// <summary>
	/// Factory for drawing an asset hotspot
	/// </summary>
	/// <param name="hotspot"></param>
	/// <param name="position"></param>
	/// <returns></returns>
	public async Task<AssetHotspot3DDrawable> CreateAsync(Hotspot hotspot, Vector3D position) {
		// The shared materials and geometries read below are only set inside Initialize, so it
		// must finish before they are used.
		await Initialize();

		// Hotspots with no HotspotId get the CanDrag pointer flag; all others get 0 and cannot be
		// dragged.
		var pointerIdentifier = new PointerInteractiveIdentifier(hotspot.Id, layer, nameof(AssetHotspot3DDrawable),
			hotspot.HotspotId == null ? (int)CanDragPointerActions.CanDrag : 0);

		// Calling .Value on a null TargetAssetType or TargetAssetClassId throws
		// InvalidOperationException. The returned icon geometry may be null.
		var iconGeometry = await TryGetOrCreateLabelGeometry(hotspot.TargetAssetType!.Value, hotspot.TargetAssetClassId!.Value);

		var shouldGenerateBorder = ShouldGenerateBorder(hotspot.TargetAssetType!.Value);

		var assetHotspot = await AssetHotspot3D.CreateAsync(R2SViewerInterop, BaseShapeFillGeometry,
			BaseShapeFillMaterial, BaseShapeFillHoverMaterial, BaseShapeBorderGeometry,
			BaseShapeBorderHoverGeometry, 
			BaseShapeBorderMaterial, BaseShapeBorderHoverMaterial,
			iconGeometry, LabelMaterial, LabelHoverMaterial, getCameraFunc(), 100.0, position, (int)layer, pointerIdentifier);

		return new AssetHotspot3DDrawable(layer, hotspot, assetHotspot);
	}

	/// <summary>
	/// Initialises the hotspot drawable if it hasn't already beeen initialised.
	/// </summary>
	private async Task Initialize() {
		// The flag is only set after every await below succeeds, so a failure part way leaves it
		// false and the next call starts the setup again.
		if(isInitialised) return;

		// The 256-size radial texture runs from fully transparent white at the centre to more
		// opaque white at stops 0.6 and 0.9, giving a fill that brightens towards the rim.
		var fillTexture = await RadialGradientTexture.CreateAsync(R2SViewerInterop, 256, new[] {
			Tuple.Create<float, string>(0, "#FFFFFF00"),
			Tuple.Create<float, string>(0.6f, "#FFFFFF69"),
			Tuple.Create<float, string>(0.9f, "#FFFFFFAA")
		});
		BaseShapeFillMaterial = await MeshBasicMaterial.CreateAsync(Three, 0xFFFFFF, fillTexture, transparent: true, opacity: 0.8);

		// The hover gradient reaches the same alpha values earlier, at 0.5104 and 0.8229, so more
		// of the disc is lit. This material is created without the transparent and opacity
		// arguments used for the normal fill.
		var fillHoverTexture = await RadialGradientTexture.CreateAsync(R2SViewerInterop, 256, new[] {
			Tuple.Create<float, string>(0, "#FFFFFF00"),
			Tuple.Create<float, string>(0.5104f, "#FFFFFF69"),
			Tuple.Create<float, string>(0.8229f, "#FFFFFFAA")
		});
		BaseShapeFillHoverMaterial = await MeshBasicMaterial.CreateAsync(Three, 0xFFFFFF, fillHoverTexture);

		BaseShapeBorderMaterial = await MeshBasicMaterial.CreateAsync(Three, BorderColour);
		BaseShapeBorderHoverMaterial = await MeshBasicMaterial.CreateAsync(Three, BorderHoverColour, null, transparent: true, opacity:0.6);

		// The label and hover label materials are built with identical arguments but as separate
		// instances.
		LabelMaterial = await MeshBasicMaterial.CreateAsync(Three, LabelColour, side: Side.BackSide);
		LabelHoverMaterial = await MeshBasicMaterial.CreateAsync(Three, LabelColour, side: Side.BackSide);

		// The circle's radius equals the rings' outer radius, so both borders sit on the edge of
		// the fill.
		BaseShapeFillGeometry = await CircleGeometry.CreateAsync(Three, OuterRadius, Segments);
		BaseShapeBorderGeometry = await RingGeometry.CreateAsync(Three, InnerRadius, OuterRadius, Segments, 1);
		BaseShapeBorderHoverGeometry = await RingGeometry.CreateAsync(Three, InnerRadiusHover, OuterRadius, Segments, 1);

		isInitialised = true;
	}

	/// <summary>
	/// Gets the icon geometry for the asset type and class, or null if it cannot be created.
	/// </summary>
	/// <param name="assetType"></param>
	/// <param name="assetClassId"></param>
	/// <returns></returns>
	private async Task<IGeometry> TryGetOrCreateLabelGeometry(AssetType assetType, AssetClassId assetClassId) {
		try {
			// The asset type and class are first mapped to a resource name, and the icon is then
			// fetched at SpatialIconSize, which is 4.2.
			var iconGeometry = await this.getIconFunc(this.getIconResourceNameFunc(assetType, assetClassId), SpatialIconSize);
			return iconGeometry;
		} catch (NullReferenceException) {
			return null;
		}
	}
}
