using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Controllers;
using WELSAVEL.R2S.Model.DataTransfer.Tags;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Core.DataTransfer.Pagination.Shared;
using WELSAVEL.R2S.Core.DataTransfer.Pagination.Read;
using WELSAVEL.R2S.Core.DataTransfer.Pagination.Read.Logical;
using WELSAVEL.R2S.Plugins.BriletiaDocumentum.Client.Components;
using WELSAVEL.R2S.Plugins.BriletiaDocumentum.Client.Controllers;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.Components
{
    public class TagLinksViewModel : ServerSearchPageViewModelBase<TagConnectionInfo, TagConnectionInfo>
    {
        public TagId TagId { get; set; }

        public Project Project { get; set; }

    }
}
