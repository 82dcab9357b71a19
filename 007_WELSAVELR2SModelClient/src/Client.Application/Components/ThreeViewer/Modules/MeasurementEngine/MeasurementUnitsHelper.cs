using WELSAVEL.R2S.Core.Client.Localization;
using WELSAVEL.R2S.Model.Settings;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public class UnitConversionUtility
    {
        private static readonly double footToMeter = 0.3048;
        private static readonly double inchToMeter = 0.0254;
    }
}
