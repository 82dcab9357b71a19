/*
 * Search view model for the tag links component, holding a TagId and Project on a server-search
 * base that uses TagConnectionInfo for both type arguments.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Application.Client.Pages;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.Components
{
    public partial class TagLinksViewModel : ServerSearchPageViewModelBase<TagConnectionInfo, TagConnectionInfo>
    {
        public TagId TagId { get; set; }

        public Project Project { get; set; }

    }
}
