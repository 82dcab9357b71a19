using Microsoft.JSInterop;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

/// <summary>
/// Callable interface of a radial gradient texture
/// </summary>
public sealed partial class RadialGradientTexture : ThreeReference
    , ITexture
    , IThreeReference
    , IAsyncDisposable
{
    /// <summary>
    /// Disposes the texture and releases its reference.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        // The texture is disposed on the JS side before its reference is released.
        await Reference.InvokeVoidAsync("dispose");
        await Reference.DisposeAsync();
    }

    private async Task RegisterAsync(object args)
    {
        // Because args is typed object, the array reaches JS as one argument: [size, stops], e.g.
        // [256, [{offset: 0, color: "white"}]].
        Reference = ((IJSInProcessObjectReference)R2SViewerInteropReference).Invoke<IJSObjectReference>(TypeIdentifier, args);
        await OnRegistered();
    }


    /// <summary>
    /// Static factory for creating RadialGradientTexture
    /// </summary>
    public static async Task<RadialGradientTexture> CreateRadialGradientTexture(R2SViewerInterop r2sViewerInterop, float size, IEnumerable<Tuple<float, string>> colorStops)
    {
        RadialGradientTexture canvasTexture = new(r2sViewerInterop);
        // Each stop becomes {offset, color}; the query is only run when the arguments are
        // serialized.
        await canvasTexture.RegisterAsync(new object[] { size, colorStops.Select(t => new { offset = t.Item1, color = t.Item2 }) });
        return canvasTexture;
    }
}
