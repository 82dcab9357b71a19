using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.Components
{
    public partial class TagLinksViewModel
    {
        protected override string GetPageTitle() => ModelClientStrings.Links;

        protected override async Task<IList<TagConnectionInfo>> GetDtosFromServerAsync() =>
            await Project.TagConnections.GetTagConnections(TagId);

        protected override TagConnectionInfo AsViewModel(TagConnectionInfo dto) => dto;
    }
}
