using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components
{
    public partial class TagR2STagsTab
    {
        /// <summary>
        /// The pending selection is cleared so the link picker starts empty when it is reopened.
        /// </summary>
        private void HideTagLinkSection()
        {
            isLinkSectionVisible = false;
            selectedTagsToLink.Clear();
            StateHasChanged();
        }

        /// <summary>
        /// The tags that can be linked to the current tag and match the search.
        /// </summary>
        private Task<System.Collections.IEnumerable> SearchAsync(PageSortFilterParameters parameters) => FilterTagsToConnect(parameters);
    }
}
