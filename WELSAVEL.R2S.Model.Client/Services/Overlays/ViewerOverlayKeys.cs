namespace WELSAVEL.R2S.Model.Client.Services.Overlays;

/// <summary>
/// The keys of the viewer's overlay items.
/// </summary>
public static class ViewerOverlayKeys
{
    /// <summary>
    /// The state of the measuring tools.
    /// </summary>
    public enum MeasuringTools
    {
        /// <summary>
        /// None is the zero default and differs from Off, so an unset state is not mistaken for one
        /// switched off.
        /// </summary>
        None,
        Off,
        On,
    }

    /// <summary>
    /// The asset filter items.
    /// </summary>
    public static class AssetFilters
    {
        public const string Measurements = nameof(Measurements);

        public const string SphericalModel = nameof(SphericalModel);
    }
}
