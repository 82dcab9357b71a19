/*
 * Injects the cover image page's view model.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;

public partial class ProjectCoverImagePage
{
    [Inject]
    public ProjectCoverImagePageViewModel ViewModel { get; set; } = null!;
}
