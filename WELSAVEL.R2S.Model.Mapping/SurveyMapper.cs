/*
 * Copies a survey's id, project id, name and date from its DTO onto an existing Survey.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class SurveyMapper
{
    public void CopyToModelItem(SurveyDto dto, Survey survey)
    {
        survey.SurveyId = dto.SurveyId;
        survey.ProjectId = dto.ProjectId;
        survey.Name = dto.Name;
        survey.Date = dto.Date;
    }
}
