/*
 * Links a Three object to the viewer interop that registers its JS counterpart: the constructor
 * takes Three and the interop reference from that interop, and the IR2SViewerReference members
 * forward registration to RegisterAsync and unregister by disposing.
 */
using Microsoft.JSInterop;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop
{
    public partial class Object3DUpdatable
    {
        protected Object3DUpdatable(R2SViewerInterop r2sViewerInterop)
            : base(r2sViewerInterop.Three)
        {
            R2SViewerInterop = r2sViewerInterop;
            R2SViewerInteropReference = r2sViewerInterop.Reference;
        }

        public R2SViewerInterop? R2SViewerInterop { get; set; }

        /// <summary>
        /// The interop object that makes this object's JS counterpart by its <see cref="ThreeReference.TypeIdentifier"/>.
        /// </summary>
        public IJSObjectReference R2SViewerInteropReference { get; set; }

        Task IR2SViewerReference.RegisterAsync(params object[] args) => RegisterAsync(args);

        async ValueTask IR2SViewerReference.UnregisterAsync()
        {
            await DisposeAsync();
            // This runs only after disposal completes, so a failed DisposeAsync leaves the interop
            // set; R2SViewerInteropReference is never cleared.
            R2SViewerInterop = null;
        }
    }
}
