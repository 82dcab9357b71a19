namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class ProjectActiveTab
{
    /// <summary>
    /// The left panel with the tree of folders and assets.
    /// </summary>
    public ToolbarItemState TreeViewSettingsToolbarItem { get; } = new();

    /// <summary>
    /// The right panel with the metadata of the asset shown.
    /// </summary>
    public ToolbarItemState MetadataViewVisibleOrAvailableToolbarItem { get; } = new();
}
