/*
 * Builds a hotspot from a filled base shape, its border and an icon as a JavaScript object, and
 * forwards pointer enter and exit events to it. CreateAsync constructs the C# wrapper.
 * RegisterAsync then calls the JavaScript factory synchronously and keeps the object handle it
 * returns, which OnEnter and OnExit invoke later.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class AssetHotspot3D : Object3DUpdatable, IAsyncDisposable
    {
        public static async Task<AssetHotspot3D> CreateAsync(R2SViewerInterop r2sViewerInterop, IGeometry baseShapeFillGeometry, IMaterial baseShapeFillMaterial, IMaterial baseShapeFillHoverMaterial, IGeometry baseShapeBorderGeometry, IGeometry? baseShapeBorderHoverGeometry, IMaterial baseShapeBorderMaterial, IMaterial? baseShapeBorderHoverMaterial, IGeometry iconGeometry, IMaterial? iconMaterial, IMaterial? iconHoverMaterial, ICamera camera, double objectScale, Vector3D position, int layer, object identifier)
        {
            AssetHotspot3D m = new(r2sViewerInterop);
            // Arguments are positional, so their order must match the JavaScript side. The fill
            // geometry, both fill materials and the camera are dereferenced directly and must not
            // be null; the other parts send null when absent.
            await m.RegisterAsync(baseShapeFillGeometry.Reference, baseShapeFillMaterial.Reference, baseShapeFillHoverMaterial.Reference, baseShapeBorderGeometry?.Reference, baseShapeBorderHoverGeometry?.Reference, baseShapeBorderMaterial?.Reference, baseShapeBorderHoverMaterial?.Reference, iconGeometry?.Reference, iconMaterial?.Reference, iconHoverMaterial?.Reference, camera.Reference, objectScale, new { position.X, position.Y, position.Z }, layer, identifier);
            return m;
        }
    }

    public partial class AssetHotspot3D
    {
        protected override async Task RegisterAsync(params object?[]? args)
        {
            this.Reference = ((IJSInProcessObjectReference)this.R2SViewerInteropReference).Invoke<IJSObjectReference>(this.TypeIdentifier, args);
            await this.OnRegistered();
        }

        public async ValueTask OnEnter()
        {
            await this.Reference.InvokeVoidAsync("onEnter");
        }

        public async ValueTask OnExit()
        {
            await this.Reference.InvokeVoidAsync("onExit");
        }
    }
}
