/*
 * Fetches a project's annotations that match filter parameters, one offset page at a time,
 * cancellably.
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Model.Source;

public interface IAnnotationSource
{
    Task<OffsetCollection<AnnotationSearchModel>> GetAnnotationsForProject(AnnotationFilterParameters filterParameters, CancellationToken cancellationToken);
}
