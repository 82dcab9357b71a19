using System.Linq.Expressions;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;

namespace WELSAVEL.R2S.Model.Source.Remote;

/// <summary>
/// Provides remote access to survey data via web services.
/// </summary>
public partial class RemoteSurveySource : ISurveySource
{
	private readonly IProjectContext projectContext;
	private readonly IServiceCaller<ISurveyService> surveyServiceCaller;
	private readonly SurveyMapper mapper;
	private readonly AssetMapper assetMapper;

	/// <summary>
	/// Asynchronously retrieves all surveys for the current project, mapping each to a <see cref="Survey"/> model.
	/// </summary>
	/// <returns>A task that represents the asynchronous operation. The task result contains a list of surveys.</returns>
	public async Task<IList<Survey>> GetAllSurveysAsync()
	{
		// The project id is read from the context each time the call runs.
		var results = await surveyServiceCaller.CallAsync(service => service.GetSurveys(projectContext.ProjectId));

		var surveys = new List<Survey>();
		// An empty service result gives an empty list, never null.
		foreach (var dto in results)
		{
			var survey = new Survey(projectContext);
			mapper.CopyToModelItem(dto, survey);
			surveys.Add(survey);
		}

		return surveys;
	}

	/// <summary>
	/// Asynchronously retrieves all photographic assets for the specified survey, mapping each to a <see cref="FlatImageAsset"/> model.
	/// </summary>
	/// <param name="surveyId">The unique identifier of the survey.</param>
	/// <returns>A task that represents the asynchronous operation. The task result contains a list of photographic assets.</returns>
	public async Task<IList<Asset>> GetAllPhotographicAssetsAsync(SurveyId surveyId)
	{
		var results = await surveyServiceCaller.CallAsync(service => service.GetPhotographicAssets(projectContext.ProjectId, surveyId));

		var assets = new List<Asset>();
		foreach (var dto in results)
		{
			// The list is typed as Asset, so callers see the base type even though every entry is
			// built as a FlatImageAsset.
			var asset = new FlatImageAsset(projectContext);
			assetMapper.CopyToModelItem(dto, asset);
			assets.Add(asset);
		}

		return assets;
	}
}
