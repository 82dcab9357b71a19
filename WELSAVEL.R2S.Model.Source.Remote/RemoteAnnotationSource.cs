/*
 * Fetches a project's annotations from the remote annotation service as a filtered, offset-based
 * collection and turns each returned search record into an annotation search model. The project is
 * not passed in by the caller but read from the shared project context, so callers supply only the
 * filter and a cancellation token.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote
{
    public partial class RemoteAnnotationSource : IAnnotationSource
    {
        private readonly IProjectContext context;
        private readonly IServiceCaller<IAnnotationService> annotationService;
        private readonly AnnotationMapper mapper;

        // AnnotationSource Members

        public async Task<OffsetCollection<AnnotationSearchModel>> GetFilteredAnnotations(
            AnnotationFilterParameters filterParameters, CancellationToken cancellationToken)
        {            
            // The project id is read from the context at call time, and the token is passed to the
            // service caller along with the call.
            var collectionDto = await annotationService.CallAsync(service => service.GetFilteredAnnotations(context.ProjectId, filterParameters), cancellationToken);

            // The reply is cast to the offset response type before conversion, so a reply of any
            // other type throws InvalidCastException here; Transform then maps each item through
            // AnnotationDtoToModelItem.
            return ((OffsetCollectionResponse<AnnotationSearchDto>)collectionDto).ToOffsetCollection().Transform(AnnotationDtoToModelItem);
        }       
    }
}
