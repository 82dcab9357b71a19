/*
 * Creates a group object on the JavaScript side and keeps the handle it returns. The object is
 * built from a filled and bordered base shape, a camera, a count with its font size and colour,
 * and a position.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class HotspotGroup : Object3DUpdatable
    {
        public static async Task<HotspotGroup> CreateAsync(R2SViewerInterop r2sViewerInterop, IGeometry baseShapeFillGeometry, IMaterial baseShapeFillMaterial, IGeometry baseShapeBorderGeometry, IMaterial baseShapeBorderMaterial, ICamera camera, double objectScale, string viewerId, Vector3D position, int count, double fontSize, string colour, int layer, object identifier)
        {
            HotspotGroup m = new(r2sViewerInterop);
            await m.RegisterAsync(baseShapeFillGeometry.Reference, baseShapeFillMaterial.Reference, baseShapeBorderGeometry.Reference, baseShapeBorderMaterial.Reference, camera.Reference, objectScale, viewerId, new { position.X, position.Y, position.Z }, count, fontSize, colour, layer, identifier);
            return m;
        }
    }

    public partial class HotspotGroup
    {
        protected override async Task RegisterAsync(params object?[]? args)
        {
            // The cast throws if the viewer reference is not an in-process one. The call runs
            // synchronously, and its result must be stored before OnRegistered runs.
            this.Reference = ((IJSInProcessObjectReference)this.R2SViewerInteropReference).Invoke<IJSObjectReference>(this.TypeIdentifier, args);
            await this.OnRegistered();
        }
    }
}
