/*
 * Input fields for a new survey: name, optional date, group id and type text.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class CreateSurveyDto
    {
        public string Name { get; set; }
        public DateTime? Date { get; set; }
        public Guid SurveyGroupId { get; set; }
        public string SurveyType { get; set; }
    }
}
