/*
 * Reads surveys, and the photographic assets of one survey, through an ISurveyService caller. Both
 * public members forward to async helpers, and the constructor builds a SurveyMapper and an
 * AssetMapper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteSurveySource
{
    public RemoteSurveySource(IProjectContext projectContext, IServiceCaller<ISurveyService> surveyServiceCaller)
    {
        this.projectContext = projectContext;
        this.surveyServiceCaller = surveyServiceCaller;
        mapper = new SurveyMapper();
        assetMapper = new AssetMapper();
    }

    public Task<IList<Survey>> GetAll() => GetAllSurveysAsync();

    public Task<IList<Asset>> GetPhotographicAssets(SurveyId surveyId) => GetAllPhotographicAssetsAsync(surveyId);
}
