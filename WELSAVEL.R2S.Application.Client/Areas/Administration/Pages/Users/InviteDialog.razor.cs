/*
 * Drives a dialog for inviting new users by email. ShowAsync resets the instructions and takes the
 * preselected project groups. It then loads enabled project groups, active roles and
 * allowed-domain entries through the service callers, shows the dialog and re-renders. SendInvites
 * passes the entered addresses, roles, project groups and trimmed instructions to the invite
 * command service, confirms success, raises OnCompleted and closes. CancelCallBack closes at once
 * when nothing has been entered and otherwise asks for confirmation first. Both service paths run
 * inside ErrorService.WithErrorHandlingAsync, so a throwing call skips the rest of that path.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Codify.Common.Validation;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.Client.Shared;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;

public partial class InviteDialog : ComponentBase
{
  private EventCallback onCompleted;

  private List<ProjectGroupId> projectGroupIds;

  private List<RoleId> roleIds;

  private SecurityContext injectedSecurityContext;

  private IJSRuntime jsRuntime;

  private ErrorService errorService;

  private SecurityContext currentSecurityContext;

  private ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy;

  private ServiceCaller<IRoleAdminService> roleAdminServiceProxy;

  private ServiceCaller<IUserInviteService> userInviteServiceProxy;

  private ServiceCaller<IUserInviteCommandService> userInviteCommandServiceProxy;

  private ServiceCaller<ISecurityAdminService> securityServiceProxy;

  private PromptDialogService promptDialogService;

  private string allowedDomainText;

  private MultiEmailAddressInputForm emailAddressInput;

  private bool hasInitialised;

  private string instructions;

  private IStringLocalizer<ApplicationClientStrings> loc;

  /// <summary>
  /// Raised only by SendInvites, after the invites were sent and the success message was shown;
  /// cancelling never raises it.
  /// </summary>
  [Parameter]
  public EventCallback OnCompleted
  {
    get
    {
      return onCompleted;
    }
    set
    {
      onCompleted = value;
    }
  }

  public string Title => ApplicationClientStrings.NewUserInvites;

  public bool Visible { get; set; }

  public bool CanSelectProjectGroupIds { get; set; }

  public bool HasAnyDomains { get; set; }

  /// <summary>
  /// Marked with EnumerableCannotBeEmpty like ProjectGroupIds and RoleIds. SendInvites sends this
  /// set as a list, and CancelCallBack treats any entry in it as unsaved input.
  /// </summary>
  [EnumerableCannotBeEmpty]
  public ISet<string> EmailAddresses { get; private set; }

  [Description("Project Groups")]
  [EnumerableCannotBeEmpty]
  public List<ProjectGroupId> ProjectGroupIds
  {
    get
    {
      return projectGroupIds;
    }
    set
    {
      projectGroupIds = value;
    }
  }

  [Description("User Roles")]
  [EnumerableCannotBeEmpty]
  public List<RoleId> RoleIds
  {
    get
    {
      return roleIds;
    }
    set
    {
      roleIds = value;
    }
  }

  [Inject]
  public SecurityContext securityContext
  {
    get
    {
      return injectedSecurityContext;
    }
    set
    {
      injectedSecurityContext = value;
    }
  }

  public IList<ProjectGroupLookupDto> ProjectGroups { get; private set; }

  public IList<RoleDto> Roles { get; private set; }

  public IList<SecurityDto> AllowedDomains { get; private set; }

  [Inject]
  protected IJSRuntime JSRuntime
  {
    get
    {
      return jsRuntime;
    }
    set
    {
      jsRuntime = value;
    }
  }

  [Inject]
  protected ErrorService ErrorService
  {
    get
    {
      return errorService;
    }
    set
    {
      errorService = value;
    }
  }

  [Inject]
  protected SecurityContext SecurityContext
  {
    get
    {
      return currentSecurityContext;
    }
    set
    {
      currentSecurityContext = value;
    }
  }

  [Inject]
  protected ServiceCaller<IProjectGroupAdminService> ProjectGroupAdminServiceProxy
  {
    get
    {
      return projectGroupAdminServiceProxy;
    }
    set
    {
      projectGroupAdminServiceProxy = value;
    }
  }

  [Inject]
  protected ServiceCaller<IRoleAdminService> RoleAdminServiceProxy
  {
    get
    {
      return roleAdminServiceProxy;
    }
    set
    {
      roleAdminServiceProxy = value;
    }
  }

  [Inject]
  protected ServiceCaller<IUserInviteService> UserInviteServiceProxy
  {
    get
    {
      return userInviteServiceProxy;
    }
    set
    {
      userInviteServiceProxy = value;
    }
  }

  [Inject]
  protected ServiceCaller<IUserInviteCommandService> UserInviteCommandServiceProxy
  {
    get
    {
      return userInviteCommandServiceProxy;
    }
    set
    {
      userInviteCommandServiceProxy = value;
    }
  }

  [Inject]
  protected ServiceCaller<ISecurityAdminService> SecurityServiceProxy
  {
    get
    {
      return securityServiceProxy;
    }
    set
    {
      securityServiceProxy = value;
    }
  }

  [Inject]
  protected PromptDialogService PromptDialogService
  {
    get
    {
      return promptDialogService;
    }
    set
    {
      promptDialogService = value;
    }
  }

  public string allowedDomainString
  {
    get
    {
      return allowedDomainText;
    }
    set
    {
      allowedDomainText = value;
    }
  }

  public MultiEmailAddressInputForm EmailAddressInput
  {
    get
    {
      return emailAddressInput;
    }
    set
    {
      emailAddressInput = value;
    }
  }

  public string Instructions
  {
    get
    {
      return instructions;
    }
    set
    {
      instructions = value;
    }
  }

  /// <summary>
  /// Fills the localised format string with the allowed domains, one per line, when HasAnyDomains
  /// is true, or with the no-domains text otherwise. With two entries the argument is their two
  /// AllowedDomain values separated by a newline.
  /// </summary>
  public string AllowedDomainToolTip => string.Format(ApplicationClientStrings.NewUserInvitesAllowedDomainsIsFollowingNewUserList, HasAnyDomains ? string.Join("\n", AllowedDomains.Select((SecurityDto securityActionDto) => securityActionDto.AllowedDomain)) : ApplicationClientStrings.NoDomainsSpecifiedInAdminArea);

  /// <summary>
  /// Joins the addresses with the platform newline, so the set's enumeration order decides the line
  /// order.
  /// </summary>
  public string EmailsInput => string.Join(Environment.NewLine, EmailAddresses);

  /// <summary>
  /// The height depends only on HasAnyDomains: 550 when a domain is configured and 650 when none
  /// is.
  /// </summary>
  public int Height
  {
    get
    {
      if (HasAnyDomains)
      {
        return 550;
      }
      return 650;
    }
  }

  [Inject]
  private IStringLocalizer<ApplicationClientStrings> Loc
  {
    get
    {
      return loc;
    }
    set
    {
      loc = value;
    }
  }

  public async Task ShowAsync(IEnumerable<ProjectGroupId> selectedProjectGroupIds)
  {
    // Clears instructions left from an earlier opening. ProjectGroupIds becomes a new list built
    // from the caller's selection, so edits in the dialog leave the caller's sequence alone.
    Instructions = string.Empty;
    ProjectGroupIds = selectedProjectGroupIds.ToList();
    await ErrorService.WithErrorHandlingAsync(async delegate
    {
      IList<ProjectGroupLookupDto> projectGroups = await ProjectGroupAdminServiceProxy.CallAsync((IProjectGroupAdminService service) => service.GetAllProjectGroupLookups());
      // Only enabled project groups, and below only active roles, are kept; disabled or inactive
      // ones are dropped before display.
      ProjectGroups = projectGroups.Where((ProjectGroupLookupDto projectGroupLookupDto) => projectGroupLookupDto.IsEnabled).ToList();
      IList<RoleDto> roleDtos = await RoleAdminServiceProxy.CallAsync((IRoleAdminService service) => service.GetAllRoles());
      Roles = roleDtos.Where((RoleDto projectGroupTypeDto) => projectGroupTypeDto.Active).ToList();
      IList<SecurityDto> allowedDomains = await SecurityServiceProxy.CallAsync((ISecurityAdminService service) => service.GetAllSecurities());
      AllowedDomains = allowedDomains.ToList();
      IList<SecurityDto> allowedDomains2 = AllowedDomains;
      // Only the first entry is checked. A blank first AllowedDomain gives false even if later
      // entries have domains, and an empty list also gives false because FirstOrDefault returns
      // null there.
      HasAnyDomains = !string.IsNullOrWhiteSpace(allowedDomains2?.FirstOrDefault()?.AllowedDomain);
      if (HasAnyDomains)
      {
        // Each entry contributes its single AllowedDomain, so three entries give three lines
        // joined by newlines.
        allowedDomainString = string.Join("\n", AllowedDomains.SelectMany((SecurityDto securityActionDto) => new[] { securityActionDto.AllowedDomain }));
      }
      else
      {
        allowedDomainString = ApplicationClientStrings.NoDomainsSpecified;
      }
      // Visible is set only after all three lookups succeed. InvokeAsync runs the update on the
      // component's dispatcher before StateHasChanged re-renders the dialog.
      await InvokeAsync(delegate
      {
        Visible = true;
        StateHasChanged();
      });
    });
  }

  public async Task SendInvites()
  {
    await ErrorService.WithErrorHandlingAsync(async delegate
    {
      // Instructions are trimmed before sending. If this call throws, the success message, the
      // callback and the close are all skipped, so the dialog stays open with its entries.
      await UserInviteCommandServiceProxy.CallAsync((IUserInviteCommandService service) => service.SendInvites(EmailAddresses.ToList(), RoleIds, ProjectGroupIds, Instructions.Trim()));
      await PromptDialogService.ShowInformationMessageBoxAsync(ApplicationClientStrings.Sent, ApplicationClientStrings.InvitesSentSuccessfully);
      // The owner is notified before the dialog closes, and only after the user has dismissed the
      // success message.
      await onCompleted.InvokeAsync(this);
      ForceClose();
    });
  }

  public async Task CancelCallBack()
  {
    // A non-empty email set, project group list or role list, or any instruction text (even
    // whitespace), counts as unsaved input. Only then is the user asked, and a negative answer
    // returns without closing. With everything empty, short-circuiting skips the prompt and the
    // dialog closes at once.
    if ((EmailAddresses.Any() || ProjectGroupIds.Any() || Instructions.Any() || RoleIds.Any()) && !(await PromptDialogService.ShowQuestionMessageBoxAsync(ApplicationClientStrings.AreYouSure, ApplicationClientStrings.AreYouSureCancel)))
    {
      return;
    }
    ForceClose();
  }
}
