/*
 * Tab strip shown inside the administration layout. It receives the project group id and its edit
 * data from its parent and builds each tab's relative address from that id. When the id is null
 * the group counts as new, and the interpolation then leaves an empty segment, giving for example
 * "admin/project-groups/" and "admin/project-groups//projects".
 */
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

[Layout(typeof(AdministrationLayout))]
public partial class ProjectGroupEditTabs : ComponentBase
{
    private ProjectGroupId? previousProjectGroupId;
    private ProjectGroupEditDto? previousProjectGroupItem;

    [Parameter]
    [EditorRequired]
    public ProjectGroupId? ProjectGroupId { get; set; }

    [Parameter]
    [EditorRequired]
    public ProjectGroupEditDto ProjectGroupItem { get; set; } = null!;

    /// <summary>
    /// Being new depends only on the missing id; ProjectGroupItem is still required and set by the
    /// parent either way.
    /// </summary>
    public bool IsNew => this.ProjectGroupId is null;

    public string GeneralUrl => $"admin/project-groups/{this.ProjectGroupId}";

    public string ProjectsUrl => $"admin/project-groups/{this.ProjectGroupId}/projects";

    public string OwnersUrl => $"admin/project-groups/{this.ProjectGroupId}/owners";

    public string UsersUrl => $"admin/project-groups/{this.ProjectGroupId}/users";

    public string RequestsUrl => $"admin/project-groups/{this.ProjectGroupId}/requests";

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;
}
