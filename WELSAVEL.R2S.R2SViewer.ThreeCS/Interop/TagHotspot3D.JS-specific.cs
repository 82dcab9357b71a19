/*
 * Wraps a JavaScript tag hotspot built from a fill shape with hover and selected materials, an
 * optional icon and an optional text badge. CreateAsync registers it through a synchronous call to
 * the viewer's JavaScript factory. The stored handle then receives click, enter, exit and
 * clear-selection calls, each an asynchronous round trip to JavaScript.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class TagHotspot3D : Object3DUpdatable
    {
        public static async Task<TagHotspot3D> CreateAsync(R2SViewerInterop r2sViewerInterop, IGeometry baseShapeFillGeometry, IMaterial baseShapeFillMaterial, IMaterial baseShapeFillHoverMaterial, IMaterial baseShapeFillSelectedMaterial, bool hasIcon, IGeometry? iconGeometry, IMaterial? iconMaterial, bool hasBadge, IGeometry? badgeBorderGeometry, IGeometry? badgeFillGeometry, IMaterial? badgeBorderMaterial, IMaterial? badgeFillMaterial, string? badgeText, string? badgeFontColour, double? badgeFontSize, ICamera camera, bool shouldBillboard, bool shouldScaleToZoom, double objectScale, string viewerId, Vector3D position, int layer, object identifier)
        {
            TagHotspot3D m = new(r2sViewerInterop);
            // hasIcon and hasBadge travel beside the optional references and the badge text,
            // colour and size, which are sent as null when absent. The fill parts and the camera
            // must not be null.
            await m.RegisterAsync(baseShapeFillGeometry.Reference, baseShapeFillMaterial.Reference, baseShapeFillHoverMaterial.Reference, baseShapeFillSelectedMaterial.Reference, hasIcon, iconGeometry?.Reference, iconMaterial?.Reference, hasBadge, badgeBorderGeometry?.Reference, badgeFillGeometry?.Reference, badgeBorderMaterial?.Reference, badgeFillMaterial?.Reference, badgeText, badgeFontColour, badgeFontSize, camera.Reference, shouldBillboard, shouldScaleToZoom, objectScale, viewerId, new { position.X, position.Y, position.Z }, layer, identifier);
            return m;
        }
    }

    public partial class TagHotspot3D
    {
        protected override async Task RegisterAsync(params object?[]? args)
        {
            this.Reference = ((IJSInProcessObjectReference)this.R2SViewerInteropReference).Invoke<IJSObjectReference>(this.TypeIdentifier, args);
            await this.OnRegistered();
        }

        public async ValueTask OnClick()
        {
            await this.Reference.InvokeVoidAsync("onClick");
        }

        public async ValueTask OnEnter()
        {
            await this.Reference.InvokeVoidAsync("onEnter");
        }

        public async ValueTask OnExit()
        {
            await this.Reference.InvokeVoidAsync("onExit");
        }

        /// <summary>
        /// Like the other event methods, this needs a completed registration, because it calls
        /// through the handle RegisterAsync stores.
        /// </summary>
        public async ValueTask ClearSelected()
        {
            await this.Reference.InvokeVoidAsync("clearSelected");
        }
    }
}
