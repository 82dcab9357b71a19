/*
 * Identifies the logged-in user to the page's pendo.identify analytics function through JS
 * interop, but only when the settings enable it. Initialisation installs the script, identifies
 * any user who is already logged in, and then subscribes one handler to both the
 * authentication-status and user-details events. That handler compares the current user id against
 * a cached one, so repeated notifications for the same user do nothing.
 */
namespace WELSAVEL.R2S.Core.Client.Pendo;

using System;
using System.Globalization;
using System.Threading.Tasks;
using Authentication;
using Contexts;
using DataTransfer.Ids;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Properties;

public partial class PendoAnalytics : ComponentBase, IDisposable
{
    /// <summary>
    /// Holds the last user id the change handler acted on; null means no user. It is not set during
    /// initialisation, so the first event after starting logged in identifies that user again.
    /// </summary>
    private UserId? cachedUserId;

    [Inject]
    protected SecurityContext Security { get; set; } = default!;

    [Inject]
    protected IJSRuntime JSRuntime { get; set; } = default!;

    [Inject]
    protected PendoAnalyticsSettings PendoSettings { get; set; } = default!;

    [Inject]
    private IStringLocalizer<Localisation.CoreClientStrings> Loc { get; set; } = default!;

    private async void AuthenticationStatusChanged(object? sender, EventArgs e)
    {
        // A details change for the same user leaves the id unchanged and is ignored, while a
        // logout turns a non-null id into null and is acted on.
        if (cachedUserId == Security.CurrentUser?.UserId)
        {
            return;
        }

        cachedUserId = Security.CurrentUser?.UserId;

        if (Security.CurrentUser is not null)
        {
            await SetCurrentUser();
        }
        else
        {
            ClearCurrentUser();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        _ = base.OnInitializedAsync();

        // When analytics is disabled, nothing is installed and no event handlers are subscribed.
        if (!PendoSettings.IsEnabled)
        {
            return;
        }

        InstallAndInitialise();

        // When we first load this component and we're already logged in then identify the user
        if (Security.CurrentUser is not null)
        {
            await SetCurrentUser();
        }

        Security.AuthenticationStatusChanged += AuthenticationStatusChanged;
        Security.CurrentUserDetailsChanged += AuthenticationStatusChanged;
    }

    private async Task SetCurrentUser()
    {
        // The visitor id is the lower-cased prefix, an underscore, then the user id. Text fields
        // are lower-cased, and null ones stay null. The account id and name both come from
        // Environment.
        await JSRuntime.InvokeVoidAsync("pendo.identify", new {
            visitor = new { id = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", PendoSettings.VisitorIdPrefix.ToLowerInvariant(), Security.CurrentUser!.UserId), userName = Security.CurrentUser.UserName?.ToLower(), email = Security.CurrentUser.Email?.ToLower(), engName = Security.CurrentUser.FullName?.ToLower(), company = Security.CurrentUser.Company?.ToLower(), role = Security.CurrentUser.JobTitle?.ToLower(), department = Security.CurrentUser.JobFieldName?.ToLower() },
            // Pendo uses the account ID to differentiate between different environments, such as staging and production.
            account = new { id = PendoSettings.Environment?.ToLower(), name = PendoSettings.Environment?.ToLower() }
        });
    }
}
