/*
 * Shared state naming the active project tab and the selected search tab index, with an event that
 * listeners can subscribe to for tab changes.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using System;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class ProjectActiveTab
{
    private int searchActiveTabIndex = 0;

    private ProjectActiveTabEnum activeTab = ProjectActiveTabEnum.None;

    public event EventHandler<EventArgs>? ProjectActiveTabChanged;

    public ProjectActiveTabEnum ActiveTab { get; set; }

    public int SearchActiveTabIndex { get; set; }

}
