/*
 * Holds a survey group's id and name, both of which may be null.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class BasicSurveyGroupDto
{
    public Guid? SurveyGroupId { get; set; }
    public string? Name { get; set; }
}
