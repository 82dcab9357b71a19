/*
 * Tab strip for the dataset edit pages. It builds the General, Settings and Metadata tab links
 * from the same URL slug and dataset id, so all three tabs point at the same dataset.
 */
#nullable enable
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit.Components;

[Layout(typeof(IntegrateLayout))]
public partial class TagDatasetEditTabs : ComponentBase
{
    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    [Parameter, EditorRequired]
    public UrlSlug UrlSlug { get; set; }

    /// <summary>
    /// Nullable, and passed as-is to each page's URL builder.
    /// </summary>
    [Parameter, EditorRequired]
    public TagDatasetId? TagDatasetId { get; set; }

    public string GeneralUrl => TagDatasetEditPage.GetUrl(UrlSlug, TagDatasetId);
    public string SettingsUrl => TagDatasetSettingsEditPage.GetUrl(UrlSlug, TagDatasetId);
    public string MetadataUrl => TagDatasetMetadataEditPage.GetUrl(UrlSlug, TagDatasetId);
}
