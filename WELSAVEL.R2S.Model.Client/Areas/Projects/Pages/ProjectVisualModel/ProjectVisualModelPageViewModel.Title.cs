/*
 * Gives the visual model page its fixed, localised title.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class ProjectVisualModelPageViewModel
{
    protected override string GetPageTitle() => ModelClientStrings.VisualModel;
}
