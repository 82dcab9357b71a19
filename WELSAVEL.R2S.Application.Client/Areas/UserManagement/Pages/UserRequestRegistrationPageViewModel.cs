/*
 * Backs a registration request page. On initialization it loads project group lookups, then builds
 * a new UserRequestDto from the signed-in identity's Windows account name, name and email claims.
 * CreateItem submits Item through the user request service and then shows a success dialog that
 * returns to the root page. SaveItem throws for a request that already has a UserId, and
 * DeleteItem always throws NotSupportedException.
 */
namespace WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages;

using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.Client.Validation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

public partial class UserRequestRegistrationPageViewModel : SingleEntityPageViewModelBase<UserRequestDto>
{
    public override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        await LoadLookups();

        //if employee, prepopulate user request dto
        var authState = await authenticationStateProvider.GetAuthenticationStateAsync();
        var identity = authState?.User?.Identity as System.Security.Claims.ClaimsIdentity;

        var username = identity?.Claims
                        .FirstOrDefault(c => c.Type == System.Security.Claims.ClaimTypes.WindowsAccountName)?.Value;
        var name = identity?.Name;
        var emailAddress = identity?.Claims
                        .FirstOrDefault(c => c.Type == System.Security.Claims.ClaimTypes.Email)?.Value;

        // Only the Windows account name claim sets the SSO flag; a name or email claim on its own
        // does not.
        if (!string.IsNullOrWhiteSpace(username))
        {
            this.IsSsoLoggedIn = true;
        }

        // Item is replaced even when no identity is available, leaving all three fields null.
        Item = new UserRequestDto
        {
            UserName = username,
            FullName = name,
            EmailAddress = emailAddress
        };
    }

    /// <summary>
    /// Load reference data for this Module
    /// </summary>
    private async Task LoadLookups()
    {
        var provinceTask = this.projectGroupAdminServiceProxy.CallAsync
        (
            service => service.GetAllMembershipProjectGroupLookups()
        );

        // Execute all tasks in parallel, awaiting them all to complete.
        await WELSAVEL.R2S.Core.Client.Utility.TaskExtensions.WithAggregatedExceptions(
            Task.WhenAll(provinceTask)
        );

        // Reading Result does not block here because WhenAll has already been awaited, and any
        // failure was raised by that await.
        this.projectGroupLookup = provinceTask.Result;
    }

    /// <summary>
    /// save action
    /// </summary>
    public async Task SaveItem()
    {
        // Throws only for a request that already has a UserId; otherwise the method completes
        // without doing anything.
        if (this.Item?.UserId != null)
        {
            await Task.CompletedTask;
            throw new NotSupportedException();
        }
    }

    public async Task DeleteItem()
    {
        await Task.CompletedTask;
        throw new NotSupportedException();
    }

    public async Task CreateItem()
    {
        await userRequestServiceProxy.CallAsync(service => service.TryCreateUserRequest(Item));
        // The callback ignores the chosen button, so either choice navigates to the root page
        // without a forced reload.
        await PromptDialogService.Show("User Request created", "User Request created, we will email you once your request has been processed.", DialogIcon.Success, DialogButtonType.YesNo, r =>
           this.navigationManager.NavigateTo("/", false)
        );
    }
}
