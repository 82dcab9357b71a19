/*
 * Holds only the name text for creating a survey group.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class CreateSurveyGroupDto
    {
        public string Name { get; set; }
    }
}
