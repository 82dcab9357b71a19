/*
 * Survey summary that links a survey to its group, with a type, an optional date and an optional
 * point cloud.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class BasicSurveyDto
{
    public Guid SurveyGroupId { get; set; }
    public Guid SurveyId { get; set; }
    public string? Name { get; set; }
    public string? SurveyType { get; set; }
    public DateTime? Date { get; set; }
    public Guid? PointCloudId { get; set; }
}
