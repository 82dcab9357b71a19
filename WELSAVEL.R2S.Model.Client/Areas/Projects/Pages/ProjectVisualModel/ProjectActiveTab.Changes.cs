namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class ProjectActiveTab
{
    /// <summary>
    /// Tells the listeners that a tab inside the active tab has changed.
    /// </summary>
    public void ChildTabHasChanged() => ProjectActiveTabChanged?.Invoke(this, EventArgs.Empty);
}
