/*
 * Wraps a JavaScript viewer module for three.js scenes: Initialize imports the module, then keeps
 * only the object its create export returns for the given Three instance, and every other call
 * invokes exports on that object. R2SViewerReference lets a subclass build its own JavaScript
 * object by calling the viewer export named by TypeIdentifier. Initialize must complete before any
 * other call.
 */
namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

using Microsoft.JSInterop;
using global::ThreeCS;

using System.Text.Json.Serialization;



using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using System.Collections.Concurrent;
using System.Threading.Tasks;

public partial class R2SViewerInterop(IJSRuntime jSRuntime, Three three)
{

    public virtual IJSRuntime JSRuntime { get; } = jSRuntime;
    public virtual Three Three { get; } = three;

    /// <summary>
    /// Null until Initialize completes, so calls through it fail before then.
    /// </summary>
    public virtual IJSObjectReference Reference => reference!;

    private IJSObjectReference? reference;

    public async Task Initialize()
    {
        reference = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/WELSAVEL.R2S.R2SViewer.ThreeCS/js/r2sViewer.interop.js");
        // The module reference is replaced here by the created viewer object and is not kept.
        reference = await reference.InvokeAsync<IJSObjectReference>("create", Three.Reference);
    }

    public async Task<WindowInfo> GetWindowInfo(string containerId)
    {
        return await reference!.InvokeAsync<WindowInfo>("getWindowInfo", containerId);
    }
    public async Task Start()
    {
        await Reference.InvokeVoidAsync("start");

    }
    public T? GetIntersect<T>(Raycaster raycaster, Scene scene, ICamera camera, System.Numerics.Vector2 mouse, int layer, string propertyName)
    {

        // Synchronous call; the cast only succeeds where the runtime hands out in-process
        // references, as Blazor WebAssembly does.
        return ((IJSInProcessObjectReference)Reference).Invoke<T>("getIntersect", raycaster.Reference, scene.Reference, camera.Reference, mouse.X, mouse.Y, layer, propertyName);
    }
    public async Task SetRaycasterThreshold(Raycaster raycaster, double threshold)
    {
        await Reference.InvokeVoidAsync("setRaycasterThreshold", raycaster.Reference, threshold);
    }
}

public abstract class R2SViewerReference : IR2SViewerReference
{
    public virtual R2SViewerInterop R2SViewerInterop => ((IR2SViewerReference)this).R2SViewerInterop!;
    public IJSObjectReference R2SViewerInteropReference { get; protected set; } = null!;
    public abstract string TypeIdentifier { get; }


    /// <summary>
    /// The caller must set this before RegisterAsync, since registration reads it.
    /// </summary>
    R2SViewerInterop? IR2SViewerReference.R2SViewerInterop { get; set; }
    IJSObjectReference? IR2SViewerReference.R2SViewerInteropReference { get => R2SViewerInteropReference; set => R2SViewerInteropReference = value!; }



    async Task IR2SViewerReference.RegisterAsync(params object[] args)
    {
        // Stored before OnRegistered so the hook can use the new object.
        R2SViewerInteropReference = await R2SViewerInterop.Reference.InvokeAsync<IJSObjectReference>(TypeIdentifier, args);
        await OnRegistered();
    }

    async ValueTask IR2SViewerReference.UnregisterAsync()
    {
        // The hook runs while the interop is still set; the object reference itself is left in
        // place.
        await OnUnregistering();
        ((IR2SViewerReference)this).R2SViewerInterop = null;
    }

    protected abstract Task OnRegistered();
    protected abstract ValueTask OnUnregistering();
}
