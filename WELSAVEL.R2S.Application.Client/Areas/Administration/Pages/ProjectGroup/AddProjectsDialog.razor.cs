/*
 * Backs a modal dialog that assigns projects to a project group. A parent calls OpenAsync with the
 * group id, a view-only flag and earlier selections. OpenAsync loads every project lookup and
 * re-renders. SaveAsync then sends ProjectIds to one of two save calls, chosen by that flag. Both
 * saving and cancelling end by closing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Threading.Tasks;

using System.Linq;
using Codify.Common.Validation;

using Microsoft.AspNetCore.Components;

using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;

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


namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

  public partial class AddProjectsDialog : ComponentBase
  {
    private ProjectGroupId projectGroupId;

    [Inject]
    protected ErrorService ErrorService { get; set; }

    [Inject]
    protected PromptDialogService PromptDialogService { get; set; }

    [Inject]
    protected ServiceCaller<IProjectGroupAdminService> ProjectGroupAdminService { get; set; }

    [CascadingParameter]
    public Notification NotificationReference { get; set; }

    /// <summary>
    /// The validation attribute marks an empty list of selected project ids as invalid.
    /// </summary>
    [Description("Projects")]
    [EnumerableCannotBeEmpty]
    public List<ProjectId> ProjectIds { get; set; }

    public string Title { get; }

    public bool Visible { get; set; }

    public IList<ProjectLookupDto> ProjectLookup { get; private set; }

    /// <summary>
    /// isViewOnly and projectGroupId hold whatever the last OpenAsync call set, so saving before
    /// opening sends their default values.
    /// </summary>
    private async Task SaveAsync()
    {
      await ErrorService.WithErrorHandlingAsync(async () =>
      {
        if (isViewOnly)
          await ProjectGroupAdminService.CallAsync(service => service.SaveViewOnlyProjectGroupProjects(projectGroupId, ProjectIds));
        else
          await ProjectGroupAdminService.CallAsync(service => service.SaveProjectGroupProjects(projectGroupId, ProjectIds));
        // These steps run only when the save call returns without throwing. The dialog closes
        // before the parent is told through DialogDismissed.
        NotificationReference.ShowSaveSuccessNotification();
        ForceClose();
        await DialogDismissed.InvokeAsync();
      });
    }

    [Inject]
    private ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    public async Task OpenAsync(ProjectGroupId projectGroupId, bool isViewOnly, IEnumerable<int> previousSelectedProjects)
    {
      this.isViewOnly = isViewOnly;
      // ToList copies the sequence into a new list, so later changes to the caller's source do not
      // reach this dialog.
      this.previousSelectedProjects = previousSelectedProjects.ToList();
      await ErrorService.WithErrorHandlingAsync(async () =>
      {
        ProjectLookup = await projectGroupAdminServiceProxy.CallAsync(service => service.GetAllProjectLookups());
        // The id is stored only after the lookup call succeeds, so a failed load leaves the
        // previous group id in place.
        this.projectGroupId = projectGroupId;
        // InvokeAsync runs StateHasChanged on the renderer's context, because OpenAsync may be
        // called from outside this component's own event handlers.
        await InvokeAsync(StateHasChanged);
      });
    }

    private async Task CancelAsync()
    {
      // With no projects chosen, the dialog closes at once. Otherwise it closes only if the user
      // answers yes to the confirmation prompt.
      if (!ProjectIds.Any() || await PromptDialogService.ShowQuestionMessageBoxAsync(ApplicationClientStrings.AreYouSure, ApplicationClientStrings.AreYouSureCancel))
        ForceClose();
    }

    public IEnumerable<ProjectLookupDto> AvailableProjects { get; }
    [Parameter]
    public EventCallback DialogDismissed { get; set; }
    public List<int> SelectedProjects { get; set; }
    private bool isViewOnly;
    private List<int> previousSelectedProjects;
  }
