using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.Methods;

/// <summary>
/// The older names of the image layers the measurement methods hide on the overlay camera.
/// </summary>
internal static class Layers
{
    /// <summary>
    /// These are aliases, so each name refers to the same layer value as its target.
    /// </summary>
    public const Layer Z_Image_3DMesh = Layer.FlatImage;

    public const Layer Z_SphericalImage = Layer.SubAssetIndex0;

    public const Layer Z_SphericalImageSurround = Layer.SubAssetIndex1;
}
