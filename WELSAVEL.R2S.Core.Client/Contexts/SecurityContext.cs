/*
 * Holds the signed-in user's login reply and SSO flags for the client, and raises change events
 * when a new login reply replaces the old one. The derived properties read the stored reply and
 * give false or null when nobody is signed in.
 */
using System.Diagnostics.CodeAnalysis;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.WebServiceContracts;
using Telerik.DataSource;

namespace WELSAVEL.R2S.Core.Client.Contexts;

public partial class SecurityContext : IPermissionChecker
{
	private EventHandler<EventArgs> authenticationStatusChanged;

	private EventHandler<EventArgs> currentUserDetailsChanged;

	private LoginReply currentUser;
	private bool isSsoUser;
	private bool hasSsoIdentity;

	public event EventHandler<EventArgs> AuthenticationStatusChanged
	{
		add => authenticationStatusChanged += value;
		remove => authenticationStatusChanged -= value;
	}

	public event EventHandler<EventArgs> CurrentUserDetailsChanged
	{
		add => currentUserDetailsChanged += value;
		remove => currentUserDetailsChanged -= value;
	}

	public bool IsAuthenticated => currentUser != null;
	public bool IsDefaultAdministrator => currentUser?.IsDefaultAdministrator == true;
	public bool IsAcceptedEulaHashCurrent => currentUser?.IsAcceptedEulaHashCurrent == true;
	public UserId? UserId => currentUser?.UserId;
	public LoginReply CurrentUser { get => currentUser; private set => currentUser = value; }

	public bool IsSsoUser
	{
		get => isSsoUser;
		set => isSsoUser = value;
	}

	public bool HasSsoIdentity
	{
		get => hasSsoIdentity;
		set => hasSsoIdentity = value;
	}

	public bool OwnsAnyProjectGroups => currentUser?.OwnsAnyProjectGroups == true;

	/// <summary>
	/// A null loginReply clears the user, so IsAuthenticated becomes false. For example, the same
	/// UserId with a new FullName raises only CurrentUserDetailsChanged, while a different UserId
	/// raises both events, details first. A change of isSsoUser alone raises neither event.
	/// </summary>
	public async Task UpdateForCurrentUser(LoginReply loginReply, bool isSsoUser)
	{
		bool isUserChanged = CurrentUser?.UserId != loginReply?.UserId;
		bool isUserDetailsChanged =
			isUserChanged
			|| CurrentUser?.UserName != loginReply?.UserName
			|| CurrentUser?.FullName != loginReply?.FullName
			|| CurrentUser?.Company != loginReply?.Company
			|| CurrentUser?.JobTitle != loginReply?.JobTitle
			|| CurrentUser?.IsRegistrationComplete != loginReply?.IsRegistrationComplete;

		// State is stored before either event fires, so handlers read the new user.
		CurrentUser = loginReply;
		IsSsoUser = isSsoUser;

		if (isUserDetailsChanged)
			OnCurrentUserDetailsChanged();

		if (isUserChanged)
			OnAuthenticationStatusChanged();
		// Nothing here awaits real work, so the returned task is already complete.
		await Task.CompletedTask;
	}
}
