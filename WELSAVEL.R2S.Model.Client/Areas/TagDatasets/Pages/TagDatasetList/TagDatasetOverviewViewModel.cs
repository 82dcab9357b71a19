/*
 * Holds read-only display data for one tag dataset row (name, links, description, active state, id
 * and type), and keeps the dataset dto and URL slug as private fields.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetList
{
    public partial class TagDatasetOverviewViewModel
    {
        private readonly TagDataset dto;
        private readonly UrlSlug urlSlug;

        public string DisplayName { get; }
        public string Url { get; }
        public string EditUrl { get; }
        public string Description { get; }

        public bool IsActive { get; }
        public string IsActiveConversion { get; }

        /// <summary>
        /// Nullable, so a row can have no dataset id.
        /// </summary>
        public TagDatasetId? TagDatasetId { get; }
        public string DatasetType { get; }

    }
}
