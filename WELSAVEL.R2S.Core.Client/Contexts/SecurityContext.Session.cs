/*
 * Renames the current user, and ends the session without awaiting the clearing.
 */
namespace WELSAVEL.R2S.Core.Client.Contexts;

public partial class SecurityContext
{
	public void SetUserDisplayName(string fullName)
	{
		// An equal name raises no event.
		if (currentUser == null || currentUser.FullName == fullName)
			return;

		currentUser.FullName = fullName;
		OnCurrentUserDetailsChanged();
	}

	public void DestroyRootSession()
	{
		_ = ClearUserDetailsAsync();
	}
}
