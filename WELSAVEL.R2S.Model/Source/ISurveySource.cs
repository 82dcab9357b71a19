using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

public interface ISurveySource
{
    /// <summary>
    /// Get all surveys in this resource
    /// </summary>
    Task<IList<Survey>> GetAll();
    
    /// <summary>
    /// Takes a SurveyId, so callers obtain ids through GetAll first.
    /// </summary>
    Task<IList<Asset>> GetPhotographicAssets(SurveyId surveyId);
}
