/*
 * Wraps a JavaScript hotspot object drawn from existing geometry and material references: a fill,
 * plus an optional border and an optional icon. CreateAsync registers it with the viewer interop,
 * and OnRegisteredAsync creates the JavaScript object and stores it as Reference. OnEnter and
 * OnExit then invoke that object's onEnter and onExit functions.
 */
using Microsoft.JSInterop;
using WELSAVEL.R2S.Core.DataTransfer;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

public partial class AssetHotspot2D : Object3DUpdatable
{
    #region Constructors

    public static async Task<AssetHotspot2D> CreateAsync(R2SViewerInterop r2sViewerInterop,
        IGeometry baseShapeFillGeometry, IMaterial baseShapeFillMaterial, IMaterial baseShapeFillHoverMaterial,
        bool hasBorder, IGeometry? baseShapeBorderGeometry, IMaterial? baseShapeBorderMaterial,
        bool hasIcon, IGeometry? iconGeometry, IMaterial? iconMaterial,
        ICamera camera, bool shouldBillboard, bool shouldScaleToZoom, double objectScale,
        string viewerId, Vector3D position, int layer, object identifier)
    {
        var assetHotspot2D = new AssetHotspot2D(r2sViewerInterop);
        
        // The optional border and icon pass null references when absent, and the position goes as
        // a plain X/Y/Z object so it serializes without the Vector3D type.
        await assetHotspot2D.RegisterAsync(
            baseShapeFillGeometry.Reference,
            baseShapeFillMaterial.Reference,
            baseShapeFillHoverMaterial.Reference,
            hasBorder,
            baseShapeBorderGeometry?.Reference,
            baseShapeBorderMaterial?.Reference,
            hasIcon,
            iconGeometry?.Reference,
            iconMaterial?.Reference,
            camera.Reference,
            shouldBillboard,
            shouldScaleToZoom,
            objectScale,
            viewerId,
            new { position.X, position.Y, position.Z },
            layer,
            identifier);

        return assetHotspot2D;
    }

    public async Task OnEnter() => await Reference.InvokeVoidAsync("onEnter");
    public async Task OnExit() => await Reference.InvokeVoidAsync("onExit");

    #endregion

    #region Methods

    protected override async Task OnRegisteredAsync(object[] args)
    {
        // Calls the function named by TypeIdentifier synchronously, which needs an in-process
        // runtime; otherwise the cast throws InvalidCastException.
        Reference = ((IJSInProcessObjectReference)R2SViewerInteropReference).Invoke<IJSObjectReference>($"{TypeIdentifier}", args);
        await OnRegistered();
    }
    
    #endregion
}
