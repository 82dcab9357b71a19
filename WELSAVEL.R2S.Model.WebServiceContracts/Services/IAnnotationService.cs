using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

/// <summary>
/// Results come wrapped in a CollectionResponse rather than a plain list, filtered per project.
/// </summary>
public interface IAnnotationService
{
    /// <summary>
    /// Gets the markups and measurements of the project that match the filter, as an OffsetCollectionResponse.
    /// </summary>
    Task<CollectionResponse<AnnotationSearchDto>> GetFilteredAnnotations(ProjectId projectId, AnnotationFilterParameters filterParameters);
}
