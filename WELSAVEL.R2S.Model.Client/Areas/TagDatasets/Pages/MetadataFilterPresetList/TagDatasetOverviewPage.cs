namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

/// <summary>
/// The breadcrumb step of a project's list of tag datasets.
/// </summary>
public static class TagDatasetOverviewPage
{
    /// <summary>
    /// Links to the project's tag dataset list under its integrate section.
    /// </summary>
    public static BreadcrumbItem GetBreadcrumb(string urlSlug) => new(ModelClientStrings.TagDatasets, $"model/projects/{urlSlug}/integrate/datasets/tags");
}
