namespace WELSAVEL.R2S.Model.DataTransfer.WebApi.Analytics;

/// <summary>
/// Analytics data for a survey.
/// </summary>
public class AnalyticsSurveyDto
{
    /// <summary>
    /// The survey type.
    /// </summary>
    public string SurveyType { get; set; }

    /// <summary>
    /// The survey date.
    /// </summary>
    public DateTime? Date { get; set; }

    /// <summary>
    /// The asset count in the survey.
    /// </summary>
    public int AssetCount { get; set; }
}
