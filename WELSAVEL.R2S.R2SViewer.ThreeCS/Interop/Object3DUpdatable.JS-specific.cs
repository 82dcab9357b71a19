/*
 * Base wrapper for updatable scene objects. CreateAsync sends a camera, billboard and zoom-scaling
 * flags, a scale, a viewer id, a layer and an identifier to a JavaScript factory, and
 * RegisterAsync stores the object handle it returns.
 */
using Microsoft.JSInterop;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class Object3DUpdatable : Object3D, IR2SViewerReference
    {
        public static async Task<Object3DUpdatable?> CreateAsync(R2SViewerInterop r2sViewerInterop, ICamera camera, bool shouldBillboard, bool shouldScaleToZoom, double objectScale, string viewerId, int layer, object identifier)
        {
            Object3DUpdatable m = new(r2sViewerInterop);
            // A null camera is allowed and reaches JavaScript as null.
            await m.RegisterAsync(camera?.Reference, shouldBillboard, shouldScaleToZoom, objectScale, viewerId, layer, identifier);
            return m;
        }

        protected override async Task RegisterAsync(params object?[]? args)
        {
            this.Reference = ((IJSInProcessObjectReference)this.R2SViewerInteropReference).Invoke<IJSObjectReference>(this.TypeIdentifier, args);
            await this.OnRegistered();
        }
    }
}
