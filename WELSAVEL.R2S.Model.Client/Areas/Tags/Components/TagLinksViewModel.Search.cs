/*
 * Lists the links of one tag. It fetches the connections of TagId from the project's tag
 * connections and uses each connection as its own row. Collection is an empty list until a search
 * has filled Items.
 */
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.Components
{
    public partial class TagLinksViewModel
    {
        protected override string GetPageTitle() => ModelClientStrings.Links;

        protected override async Task<IList<TagConnectionInfo>> GetDtosFromServerAsync() =>
            await Project.TagConnections.GetTagConnections(TagId);

        /// <summary>
        /// Rows are the connections themselves, with no conversion.
        /// </summary>
        protected override TagConnectionInfo AsViewModel(TagConnectionInfo dto) => dto;

        /// <summary>
        /// The links found by the last search.
        /// </summary>
        public IEnumerable<TagConnectionInfo> Collection => Items ?? new List<TagConnectionInfo>();
    }

    internal static class TagConnectionInfoEnumerableExtensions
    {
        /// <summary>
        /// A thin wrapper over Where, so filtering is lazy and runs only when the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<TagConnectionInfo> Filter(this IEnumerable<TagConnectionInfo> items, Func<TagConnectionInfo, bool> predicate) =>
            items.Where(predicate);
    }
}
