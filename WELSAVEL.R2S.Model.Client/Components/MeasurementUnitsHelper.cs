/*
 * Exact foot and inch to metre factors; twelve inches times 0.0254 gives 0.3048.
 */
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class UnitConversionUtility
    {
        private static readonly double footToMeter = 0.3048;
        private static readonly double inchToMeter = 0.0254;
    }
}
