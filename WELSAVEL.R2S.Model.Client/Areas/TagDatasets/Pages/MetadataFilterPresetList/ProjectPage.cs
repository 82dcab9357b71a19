namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

/// <summary>
/// The breadcrumb step of a project's home page.
/// </summary>
public static class ProjectPage
{
    /// <summary>
    /// Links to the project home for the slug, for example model/projects/abc for the slug abc.
    /// </summary>
    public static BreadcrumbItem GetBreadcrumb(string urlSlug) => new(ModelClientStrings.ProjectHome, $"model/projects/{urlSlug}");
}
