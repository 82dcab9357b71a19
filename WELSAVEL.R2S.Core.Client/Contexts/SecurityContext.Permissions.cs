/*
 * Answers permission and page-access questions from the current user's permission list and routes
 * signing in and out through UpdateForCurrentUser, with helpers that raise the authentication and
 * user-details events.
 */
using System.Reflection;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Core.Client.Contexts;

public partial class SecurityContext
{
	public bool HasPermission(Permission permission)
	{
		// Permission.None is granted even with no user; a missing user or permission list denies
		// everything else.
		return permission == Permission.None || currentUser?.Permissions?.Contains(permission) == true;
	}

	public bool Has(Permission permission) => HasPermission(permission);

	public Task<bool> UserHasPermission(Permission permission) => Task.FromResult(HasPermission(permission));

	/// <summary>
	/// A page may be viewed when it allows anonymous users, has no requirement, or when the user meets any one of its
	/// <see cref="RequireAuthenticationAttribute"/>s.
	/// </summary>
	public bool CanViewPage(Type pageType)
	{
		// Attributes are looked up with inheritance, and anonymous access wins over any
		// requirements.
		if (pageType.IsDefined(typeof(RequireNoAuthenticationAttribute), true))
			return true;

		var requirements = pageType.GetCustomAttributes<RequireAuthenticationAttribute>(true).ToList();
		if (requirements.Count == 0)
			return true;

		// Example: requirements for permission A and for permission B let a user holding only B
		// view the page.
		return IsAuthenticated && requirements.Any(r =>
			(r.Permission == Permission.None || HasPermission(r.Permission))
			&& (!r.RequiresOwnedProjectGroups || OwnsAnyProjectGroups));
	}

	public Task SetUserDetailsAsync(LoginReply loginReply, bool isSsoUser)
	{
		return UpdateForCurrentUser(loginReply, isSsoUser);
	}

	public Task ClearUserDetailsAsync()
	{
		// Clearing passes no login reply and not SSO.
		return UpdateForCurrentUser(null, false);
	}

	private void OnAuthenticationStatusChanged()
	{
		authenticationStatusChanged?.Invoke(this, EventArgs.Empty);
	}

	private void OnCurrentUserDetailsChanged()
	{
		currentUserDetailsChanged?.Invoke(this, EventArgs.Empty);
	}
}
