namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.Analytics;

/// <summary>
/// Analytics data for a dataset.
/// </summary>
public class AnalyticsDatasetDto
{
    /// <summary>
    /// The dataset name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The dataset type.
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// The asset count.
    /// </summary>
    public int Count { get; set; }
    
    /// <summary>
    /// The count of asset items with position data.
    /// </summary>
    public int WithPositionCount { get; set; }
}
