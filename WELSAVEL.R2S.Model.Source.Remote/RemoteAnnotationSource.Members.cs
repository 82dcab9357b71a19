/*
 * Constructor and forwarding members of the remote annotation source. It keeps the project context
 * and annotation service caller and creates its own AnnotationMapper; project searches go through
 * GetFilteredAnnotations, and each AnnotationSearchDto becomes a model through that mapper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteAnnotationSource
{
    public RemoteAnnotationSource(IProjectContext context, IServiceCaller<IAnnotationService> annotationService)
    {
        this.context = context;
        this.annotationService = annotationService;
        mapper = new AnnotationMapper();
    }

    /// <summary>
    /// The filter and cancellation token are passed on unchanged.
    /// </summary>
    public Task<OffsetCollection<AnnotationSearchModel>> GetAnnotationsForProject(AnnotationFilterParameters filterParameters, CancellationToken cancellationToken)
    {
        return GetFilteredAnnotations(filterParameters, cancellationToken);
    }

    private AnnotationSearchModel AnnotationDtoToModelItem(AnnotationSearchDto dto)
    {
        return mapper.ToModelItem(dto);
    }
}
