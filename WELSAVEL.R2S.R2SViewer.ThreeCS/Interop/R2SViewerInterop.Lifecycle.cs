namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

using Microsoft.JSInterop;
using global::ThreeCS;
using WELSAVEL.R2S.Core.DataTransfer;

public partial class R2SViewerInterop
{
    /// <summary>
    /// Loads the interop module and makes its object for this viewer.
    /// </summary>
    public Task RegisterAsync() => Initialize();

    /// <summary>
    /// Puts the viewer's canvas into the container, with the renderer settings.
    /// </summary>
    public async Task InitializeWebGlRenderer(string containerId, RendererSettings rendererSettings)
    {
        // JSInterop serializes the settings as JSON with camel-cased names (antialias,
        // backgroundColor).
        await Reference.InvokeVoidAsync("initializeWebGlRenderer", containerId, rendererSettings);
    }

    /// <summary>
    /// Sets how near (in world units) a ray must pass an object to hit it.
    /// </summary>
    public Task SetThreshold(Raycaster raycaster, double threshold) => SetRaycasterThreshold(raycaster, threshold);

    /// <summary>
    /// Stops the frame loop and releases the interop object.
    /// </summary>
    public async Task OnDispose()
    {
        // A call before Initialize, or a second call, does nothing.
        if (reference is null)
        {
            return;
        }

        // The JS object is told to dispose while it can still be called; after DisposeAsync it
        // cannot.
        await reference.InvokeVoidAsync("dispose");
        await reference.DisposeAsync();
        reference = null;
    }
}
