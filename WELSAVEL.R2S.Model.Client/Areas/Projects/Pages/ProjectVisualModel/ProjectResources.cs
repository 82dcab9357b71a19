/*
 * Exposes the localised asset-type-not-found text as a static property.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public static class ProjectResources
{
    public static string AssetTypeNoFound => ModelClientStrings.AssetTypeNoFound;
}
