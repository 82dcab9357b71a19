/*
 * A menu entry that adds a display name, an email address, and flags for showing an avatar and for
 * marking the user-details entry.
 */
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Core.Client.Menus;

public class UserMenuItem : MenuItem
{
    private string displayName;
    private string emailAddress;
    private bool shouldDisplayAvatar;
    private bool isUserDetails;

    public string DisplayName { get; set; }
    public string EmailAddress { get; set; }
    public bool ShouldDisplayAvatar { get; set; }
    public bool IsUserDetails { get; set; }
}
