using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.Queries.UserLoginHistories;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserLoginHistory;

/// <summary>
/// View model for a single row of the search grid.
/// Assumes permissions have been verified as appropriate for the user's role
/// with respect to the logged-in user.
/// </summary>
public class UserLoginHistoryRowViewModel
{
   /// <summary>
   /// Every row property reads straight from this record.
   /// </summary>
   private readonly UserLoginHistoryDto dto;

   /// <summary>
   /// Creates the row view model from a login history item.
   /// </summary>
   public UserLoginHistoryRowViewModel( UserLoginHistoryDto dto )
   {
      this.dto = dto;
   }

   /// <summary>
   /// Unique database id of the user.
   /// </summary>
   public UserId? UserId => dto.UserId;

   /// <summary>
   /// The username.
   /// </summary>
   public string? UserName => dto.UserName;

   /// <summary>
   /// The URL for the view user page.
   /// </summary>
   public string? UserUrl => AdministrationUrl.ViewUser( dto.UserId );

   /// <summary>
   /// Client IP address.
   /// </summary>
   public string? ClientIpAddress => dto.ClientIpAddress;

   /// <summary>
   /// Date/time (UTC) of login event.
   /// </summary>
   public DateTime? LoginUtc => dto.LoginUtc;

   /// <summary>
   /// Login method.
   /// </summary>
   public string? LoginMethod => dto.LoginMethod;
}


/// <summary>
/// User login history search page.
/// </summary>
[Route( "admin/user-login-history" )]
[Route( "admin/user-login-history/{UserId:int}" )]
[RequireAuthentication( Permission = Permission.ViewAuditTrail )]
[Layout( typeof( AdministrationLayout ) )]
public partial class UserLoginHistorySearchPage : ComponentBase
{
   /// <summary>
   /// Route parameter for user.
   /// </summary>
   [Parameter]
   public int? UserId { get; set; }

   /// <summary>
   /// Username of the user (when searching for user login history for a single user).
   /// </summary>
   [Parameter]
   public string? UserName { get; set; }

   /// <summary>
   /// Handles page logic and state management.
   /// </summary>
   [Inject]
   public UserLoginHistorySearchViewModel ViewModel { get; set; } = null!;

   /// <summary>
   /// Service for displaying error messages on the page when a web service call fails.
   /// </summary>
   [Inject]
   public ErrorService ErrorService { get; set; } = null!;

   private IList<BreadcrumbItem> BreadcrumbItems { get; set; } = null!;


   /// <inheritdoc/>
   protected override async Task OnInitializedAsync()
   {
      await base.OnInitializedAsync();

      // Built once, before OnParametersSetAsync runs its search. The breadcrumb therefore keeps
      // the plain title without a user name.
      BreadcrumbItems = AdminBreadcrumbHelper.GetAdminBreadcrumbs( ViewModel.Title );
   }

   /// <inheritdoc/>
   protected override async Task OnParametersSetAsync()
   {
      await base.OnParametersSetAsync();

      // A route without an id gives null, which searches across all users.
      ViewModel.UserId = (UserId?)UserId;

      // default to last 30 days
      ViewModel.FromDate = DateTime.Today.AddDays( -30 );
      ViewModel.ToDate = DateTime.Today;

      // Runs on every parameter change. Moving between users resets the dates to the default range
      // and searches again.
      await SearchAsync();

      // Must follow the search, because the title uses the user name and full name that the search
      // fills in.
      ViewModel.RefreshPageTitle();
   }

   [Inject]
   private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

   private async Task SearchAsync()
   {
      // Failures are shown by the error service. Items and names keep their previous values.
      await ErrorService.WithErrorHandlingAsync( ViewModel.SearchAsync );
   }
}


/// <summary>
/// Handles the user login history search page logic and state management.
/// </summary>
public partial class UserLoginHistorySearchViewModel: PageViewModelBase
{
   private readonly ServiceCaller<IUserLoginHistoryService> userLoginHistoryService;


   /// <summary>
   /// The items to display in the grid.
   /// </summary>
   public IList<UserLoginHistoryRowViewModel> Items { get; set; } = null!;

   /// <summary>
   /// UserId search criteria.
   /// </summary>
   public UserId? UserId { get; set; }

   /// <summary>
   /// Username search criteria.
   /// </summary>
   public string? UserName { get; set; }

   /// <summary>
   /// Full displayed name for the user in the search criteria.
   /// </summary>
   public string? FullName { get; set; }

   /// <summary>
   /// From date search criteria.
   /// </summary>
   public DateTime FromDate { get; set; }

   /// <summary>
   /// To date search criteria.
   /// </summary>
   public DateTime ToDate { get; set; }


   /// <inheritdoc />
   protected async Task OnSearchAsync()
   {
      /* Query the server */
      var response = await userLoginHistoryService.CallAsync( s => s.GetUserLoginHistory( new UserLoginHistoryQuery(
         UserId,
         fromDate: FromDate,
         toDate: ToDate
      ) ) );

      /* Build our own data */
      Items = response.UserLoginHistories.Select( x => new UserLoginHistoryRowViewModel( x ) ).ToList();

      /* Automatically populate the header text based on the selected user (if the user has been specified) */
      UserName = response.UserName;
      // Both names are overwritten from the response, and the page's UserName parameter is never
      // passed on. If the response has no user name, the title falls back to the plain text.
      FullName = response.FullName;
   }
}
