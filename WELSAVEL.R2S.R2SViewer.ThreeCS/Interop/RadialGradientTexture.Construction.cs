using Microsoft.JSInterop;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

public sealed partial class RadialGradientTexture
{
    /// <summary>
    /// Private, so every instance comes from the factory, which registers it.
    /// </summary>
    private RadialGradientTexture(R2SViewerInterop r2sViewerInterop)
        : base(r2sViewerInterop.Three)
    {
        // Copied at construction: the interop must already be initialized.
        R2SViewerInteropReference = r2sViewerInterop.Reference;
    }

    /// <summary>
    /// The interop object that makes the texture's JS counterpart.
    /// </summary>
    public IJSObjectReference R2SViewerInteropReference { get; }

    /// <summary>
    /// Creates a square texture of the given size holding a radial gradient through the colour stops
    /// (offset from the centre, 0 to 1, and CSS colour).
    /// </summary>
    public static Task<RadialGradientTexture> CreateAsync(R2SViewerInterop r2sViewerInterop, int size, Tuple<float, string>[] colorStops)
    {
        // The int size widens to float.
        return CreateRadialGradientTexture(r2sViewerInterop, size, colorStops);
    }
}
