/*
 * Builds one row of the tag dataset list from a dataset and the project slug, copying the fields
 * the row displays.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetList
{
    public partial class TagDatasetOverviewViewModel
    {
        public TagDatasetOverviewViewModel(TagDataset dto, UrlSlug urlSlug)
        {
            this.dto = dto;
            this.urlSlug = urlSlug;

            DisplayName = dto.Name;
            Description = dto.Description;
            IsActive = dto.IsActive;
            // The active flag is shown as localised Yes or No text.
            IsActiveConversion = dto.IsActive ? ModelClientStrings.Yes : ModelClientStrings.No;
            TagDatasetId = dto.TagDatasetId;
            DatasetType = dto.DatasetType.ToString();
            Url = $"model/projects/{urlSlug}/integrate/datasets/tags/{dto.TagDatasetId}";
            // The edit link is the same address as the row link, the dataset's own page.
            EditUrl = Url;
        }
    }
}
