/*
 * Lists the choices for two tab bars, each with None for no tab; Tags shares Tag's underlying
 * value.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel
{
    public enum ProjectActiveTabEnum
    {
        None,
        Search,
        Site,
        Layers,
        ThreeD
    }
    public enum RightToolbarTabEnum
    {
        None,
        Tag,
        Annotation,
        Image,
        Tags = Tag
    }
}
