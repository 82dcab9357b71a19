/*
 * Serves two routes with one page: the edit URL with an integer id and the URL for a new project
 * group. The page renders inside ProjectGroupEditLayout. It carries two authentication
 * requirements, one for the ManageAllProjectGroups permission and one for owning project groups.
 * Its behaviour comes from ProjectGroupEditTabPage, and this part only adds a string localizer.
 */
using System.Security.Claims;
using Codify.Common.Validation;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

/// <summary>
/// The edit page for a given <see cref="ProjectGroupDto"/>.
/// </summary>
[Microsoft.AspNetCore.Components.Route("admin/project-groups/{EditableEntityId:int}")]
[Microsoft.AspNetCore.Components.Route("admin/project-groups/new")]
[RequireAuthentication(Permission = Permission.ManageAllProjectGroups)]
[RequireAuthentication(RequiresOwnedProjectGroups = true)]
[Microsoft.AspNetCore.Components.Layout(typeof(ProjectGroupEditLayout))]
public partial class ProjectGroupEditPage : ProjectGroupEditTabPage
{
  /// <summary>
  /// The component framework injects this localizer for the application's client strings, for use
  /// in this page's markup.
  /// </summary>
  [Inject]
  private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }
}
