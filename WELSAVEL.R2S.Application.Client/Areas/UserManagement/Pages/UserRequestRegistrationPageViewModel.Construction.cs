/*
 * Runs the page where a visitor requests access, on top of the base edit page. Create and load
 * both run OnInitializedAsync, save creates the request through CreateItem, and the URL is left
 * unchanged after saving. The constructor stores the authentication state provider, the request
 * and project-group service proxies, and its own navigation manager alongside the base's copy.
 */
namespace WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

public partial class UserRequestRegistrationPageViewModel
{
    private readonly AuthenticationStateProvider authenticationStateProvider;
    private readonly ServiceCaller<IUserRequestService> userRequestServiceProxy;
    private readonly ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy;
    private readonly NavigationManager navigationManager;
    /// <summary>
    /// Starts as an empty list, so ProjectGroups is never null before it is filled.
    /// </summary>
    private IList<ProjectGroupLookupDto> projectGroupLookup = new List<ProjectGroupLookupDto>();

    public UserRequestRegistrationPageViewModel(
        AuthenticationStateProvider authenticationStateProvider,
        ServiceCaller<IUserRequestService> userRequestServiceProxy,
        ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy,
        NavigationManager navigationManager,
        BusyOverlayService busyOverlayService,
        PromptDialogService promptDialogService)
        : base(navigationManager, busyOverlayService, promptDialogService)
    {
        this.authenticationStateProvider = authenticationStateProvider;
        this.userRequestServiceProxy = userRequestServiceProxy;
        this.projectGroupAdminServiceProxy = projectGroupAdminServiceProxy;
        // The same navigation manager also goes to the base constructor; this copy is kept for
        // this class's own use.
        this.navigationManager = navigationManager;
    }

    /// <summary>
    /// Gets whether the visitor has signed in with single sign-on, which gave the user name.
    /// </summary>
    public bool IsSsoLoggedIn { get; private set; }

    /// <summary>
    /// Gets the project groups the visitor may ask to join.
    /// </summary>
    public IList<ProjectGroupLookupDto> ProjectGroups => projectGroupLookup;

    protected override string EntityTypeDescription => ApplicationClientStrings.UserRequest;

    protected override string? EntityDisplayName => Item?.FullName;

    /// <summary>
    /// A fixed address, since the request has no id to show.
    /// </summary>
    protected override string GeneratePageUrl() => "user-management/user-request-registration";

    /// <summary>
    /// The page stays where it is after the request: the request's confirmation leads on.
    /// </summary>
    protected override bool ShouldUpdateUrlAfterSave() => false;

    /// <summary>
    /// A new request and a load both run the same initialisation.
    /// </summary>
    public override Task CreateNewEntityAsync() => OnInitializedAsync();

    public override Task LoadEntityAsync() => OnInitializedAsync();

    public override Task SaveAsync() => CreateItem();

    public override Task DeleteAsync() => DeleteItem();

    protected override string GetPageTitle() => ApplicationClientStrings.RequestAccess;
}
