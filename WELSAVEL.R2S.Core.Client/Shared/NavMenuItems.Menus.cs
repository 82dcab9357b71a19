/*
 * Subscribes the menu to access token and security events when it initialises, and removes the
 * same handlers in Dispose. Dispose has to run, or the services keep a reference to a discarded
 * component.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Menus;

namespace WELSAVEL.R2S.Core.Client.Shared;

public partial class NavMenuItems
{
    [Parameter] public MenuCollection Menus { get; set; } = new();

    protected override void OnInitialized()
    {
        AccessTokenWrapper.AccessTokenChanged += AccessTokenWrapper_AccessTokenChanged;
        Security.AuthenticationStatusChanged += Security_UserChanged;
        Security.CurrentUserDetailsChanged += Security_UserChanged;
    }

    private async void Security_UserChanged(object? sender, EventArgs e)
    {
        // The events may be raised outside the renderer's context, so the re-render goes through
        // InvokeAsync.
        await InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        AccessTokenWrapper.AccessTokenChanged -= AccessTokenWrapper_AccessTokenChanged;
        Security.AuthenticationStatusChanged -= Security_UserChanged;
        Security.CurrentUserDetailsChanged -= Security_UserChanged;
    }
}
