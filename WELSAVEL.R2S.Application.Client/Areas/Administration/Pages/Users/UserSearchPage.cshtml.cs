using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.Users;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Core.DataTransfer.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#pragma warning disable CA1849 // Call async methods when in an async method

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;

/// <summary>
/// View model for a single row of the user grid.
/// Assumes permissions have been verified as appropriate for the user's role
/// with respect to the logged-in user.
/// </summary>
public partial class UserOverviewViewModel
{
   /// <summary>
   /// Row properties read through to this item on each access rather than copying its values.
   /// </summary>
   private readonly UserSearchResponseItem dto;

   /// <summary>
   /// The user's "full name".
   /// </summary>
   public string? FullName => dto.FullName;

   /// <summary>
   /// True if <see cref="FullName"/> is not null or empty.
   /// </summary>
   public bool HasFullName => !string.IsNullOrEmpty( dto.FullName );

   /// <summary>
   /// The user's name if <see cref="HasFullName"/> is true, otherwise use <see cref="EmailAddress"/>.
   /// </summary>
   public string? NameOrEmail => HasFullName ? dto.FullName : dto.EmailAddress;

   /// <summary>
   /// The URL for the view user page.
   /// </summary>
   public string? Url => AdministrationUrl.ViewUser( dto.UserId );

   /// <summary>
   /// The user's email address.
   /// </summary>
   public string? EmailAddress => dto.EmailAddress;

   /// <summary>
   /// Name of the user's company.
   /// </summary>
   public string? Company => dto.CompanyName;

   /// <summary>
   /// Date/time (UTC) of user's last activity.
   /// </summary>
   public DateTime? LastActivityUtc => dto.LastActivityUtc;

   /// <summary>
   /// The user project groups. 
   /// </summary>
   public DisplayNameAndId<ProjectGroupId>[] ProjectGroups => dto.ProjectGroups;

   /// <summary>
   /// Comma delimited list of the user project groups.
   /// </summary>
   public string ProjectGroupsConcatenated => string.Join( ", ", ProjectGroups.Select( x => x.DisplayName ) );
}


/// <summary>
/// User search page.
/// </summary>
[Route( "admin/users" )]
[RequireAuthentication( Permission = Permission.ManageUsers )]
[Layout( typeof( AdministrationLayout ) )]
public partial class UserSearchPage : ComponentBase
{
   /// <summary>
   /// Handles page logic and state management.
   /// </summary>
   [Inject]
   public UserSearchPageViewModel ViewModel { get; set; } = null!;

   /// <summary>
   /// Service for displaying error messages on the page when a web service call fails.
   /// </summary>
   [Inject]
   public ErrorService ErrorService { get; set; } = null!;

   /// <summary>
   /// User invite dialog.
   /// </summary>
   public InviteDialog InviteDialog { get; set; } = null!;

   /// <summary>
   /// Null until OnInitializedAsync assigns it.
   /// </summary>
   private IList<BreadcrumbItem> BreadcrumbItems { get; set; } = null!;

   /// <inheritdoc/>
   protected override async Task OnInitializedAsync()
   {
      await base.OnInitializedAsync();

      BreadcrumbItems = AdminBreadcrumbHelper.GetAdminBreadcrumbs( ViewModel.Title );
      // If the search fails, ErrorService reports it on the page.
      await ErrorService.WithErrorHandlingAsync( ViewModel.SearchAsync );
   }

   /// <summary>
   /// Show the invite dialog to invite a new user.
   /// </summary>
   private async Task ShowInviteDialogAsync()
   {
      // InviteDialog is set from the rendered markup. The null! default only satisfies the
      // compiler until then.
      await InviteDialog.ShowAsync();
   }

   [Inject]
   private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;
}
