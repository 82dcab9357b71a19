/*
 * Sets up the login history search with its service proxy and an empty row list, and exposes a
 * public search call.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserLoginHistory;

public partial class UserLoginHistorySearchViewModel
{
   public UserLoginHistorySearchViewModel( ServiceCaller<IUserLoginHistoryService> userLoginHistoryService )
   {
      this.userLoginHistoryService = userLoginHistoryService;
      Items = new List<UserLoginHistoryRowViewModel>();

      RefreshPageTitle();
   }

   /// <summary>
   /// Searches with the current criteria.
   /// </summary>
   public Task SearchAsync() => OnSearchAsync();

   /// <inheritdoc />
   protected override string GetPageTitle()
   {
      // An empty user name gives the plain title; otherwise the full name follows it, or the user
      // name when FullName is null.
      return string.IsNullOrEmpty( UserName )
         ? ApplicationClientStrings.LoginHistory
         : $"{ApplicationClientStrings.LoginHistory}: {FullName ?? UserName}";
   }
}
