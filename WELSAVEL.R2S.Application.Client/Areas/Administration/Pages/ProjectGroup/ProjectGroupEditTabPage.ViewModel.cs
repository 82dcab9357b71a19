namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

public partial class ProjectGroupEditTabPage
{
    /// <summary>
    /// Gets or sets the project group's view model, which the group's layout shares with each of its tab pages.
    /// </summary>
    [CascadingParameter]
    public ProjectGroupEditPageViewModel ViewModel { get; set; } = null!;

    /// <summary>
    /// Shows the page as it stands after an action that failed, which the error dialog explains.
    /// </summary>
    protected void HandleError(Exception exception)
    {
        // Re-renders so the page shows the state the failed action left behind.
        StateHasChanged();
    }
}
