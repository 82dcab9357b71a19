using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Modelling;
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.Model.Client.UrlHandling.QueryParameters;
using System;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public class ProjectActiveTab
{
    private int searchActiveTabIndex = 0;

    private ProjectActiveTabEnum activeTab = ProjectActiveTabEnum.None;

    public event EventHandler<EventArgs>? ProjectActiveTabChanged;

    public ProjectActiveTabEnum ActiveTab { get; set; }

    public int SearchActiveTabIndex { get; set; }

}
