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

public partial class ProjectActiveTab
{
    /// <summary>
    /// Whether the viewer's tools (measuring, markups, tags) belong to the active tab: they do except on the 3D model tab.
    /// </summary>
    public bool IsResponsibleForCurrentActiveTab() => ActiveTab != ProjectActiveTabEnum.ThreeD;

    /// <summary>
    /// Whether no tab is open (the viewer is only looked at) or the active tab owns the viewer's tools.
    /// </summary>
    public bool IsReadOnlyOrResponsibleForCurrentActiveTab() => ActiveTab == ProjectActiveTabEnum.None || IsResponsibleForCurrentActiveTab();

    /// <summary>
    /// True on every tab except ThreeD, including None.
    /// </summary>
    public bool CanAddTags() => IsResponsibleForCurrentActiveTab();
}

public partial class ProjectActiveTab
{
    /// <summary>
    /// Whether the tag search view (where metadata filters are set) is the active tab.
    /// </summary>
    public bool HasTsmViewNavLink => ActiveTab == ProjectActiveTabEnum.Search;
}
