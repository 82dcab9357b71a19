namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Request to update the survey date of a Tag dataset.
/// </summary>
public class UpdateSurveyDateRequest
{
    /// <summary>
    /// The Tag survey date.
    /// </summary>
    public DateTime? Date { get; set; }
}
