// Stand-in for the R2S backend: the surveys of a project, and the photographs taken in each.
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class SurveyService(ModelStore store) : ISurveyService
{
    public Task<IList<SurveyDto>> GetSurveys(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<SurveyDto> surveys = store.Surveys.Where(survey => survey.ProjectId == projectId).OrderBy(survey => survey.Date).Select(ModelStore.Copy).ToList();
            return Task.FromResult(surveys);
        }
    }

    public Task<IList<AssetDto>> GetPhotographicAssets(ProjectId projectId, SurveyId surveyId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<AssetDto> assets = store.Assets
                .Where(asset => asset.ProjectId == projectId && asset.Asset.SurveyId == surveyId && asset.Asset.AssetType is AssetType.Image or AssetType.Spherical)
                .OrderBy(asset => asset.Asset.Date)
                .Select(asset => ModelStore.Copy(asset.Asset))
                .ToList();
            return Task.FromResult(assets);
        }
    }
}
