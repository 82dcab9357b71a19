using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetEditPage
{
    /// <summary>
    /// The address of the general tab of a tag dataset, or of a new one.
    /// </summary>
    public static string GetUrl(UrlSlug urlSlug, TagDatasetId? tagDatasetId) =>
        tagDatasetId is null ? $"{ModelRoutes.GetTagDatasetsRoute(urlSlug)}/new" : $"{ModelRoutes.GetTagDatasetsRoute(urlSlug)}/{tagDatasetId.Value.Value}";
}

public partial class TagDatasetSettingsEditPage
{
    /// <summary>
    /// Example: with id 12 this gives "{tags route}/12/settings". A null id gives
    /// ".../new/settings".
    /// </summary>
    public static string GetUrl(UrlSlug urlSlug, TagDatasetId? tagDatasetId) => $"{TagDatasetEditPage.GetUrl(urlSlug, tagDatasetId)}/settings";
}

public partial class TagDatasetMetadataEditPage
{
    /// <summary>
    /// Built the same way as the settings address, ending in "/metadata" instead.
    /// </summary>
    public static string GetUrl(UrlSlug urlSlug, TagDatasetId? tagDatasetId) => $"{TagDatasetEditPage.GetUrl(urlSlug, tagDatasetId)}/metadata";
}
