namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.Analytics;

/// <summary>
/// Analytics data for an asset class.
/// </summary>
public class AnalyticsAssetClassDto
{
    /// <summary>
    /// The asset class name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The asset class type.
    /// </summary>
    public string Type { get; set; }
    /// <summary>
    /// The asset count.
    /// </summary>
    public int Count { get; set; }
}
