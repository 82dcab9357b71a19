/*
 * Contract of the survey web service: lists a project's surveys and the photographic assets of one
 * survey.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface ISurveyService
{
    Task<IList<SurveyDto>> GetSurveys(ProjectId projectId);

    Task<IList<AssetDto>> GetPhotographicAssets(ProjectId projectId, SurveyId surveyId);
}
