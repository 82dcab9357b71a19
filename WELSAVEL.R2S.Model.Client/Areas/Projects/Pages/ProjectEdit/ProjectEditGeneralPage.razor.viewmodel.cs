/*
 * Injects the general project edit page's view model.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;

public partial class ProjectEditGeneralPage
{
    [Inject]
    public ProjectEditGeneralPageViewModel ViewModel { get; set; } = null!;
}
