using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Utility;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client;
using Microsoft.AspNetCore.Components.Authorization;
using WELSAVEL.R2S.Application.Client.Layouts;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

/// <summary>
/// The page used by an invited user to sign up and complete registration.
/// </summary>
[Route("complete-registration/")]
[RequireNoAuthentication]
[Layout(typeof(UnauthenticatedLayout))]
[Route("sign-up/{key}")]
public partial class SignUpPage : ComponentBase
{
    /// <summary>
    /// Gets or sets the secret key passed as the parameter in the url.
    /// </summary>
    [Parameter]
    public string Key { get; set; }

    /// <summary>
    /// The view model.
    /// </summary>
    [Inject]
    public SignUpPageViewModel ViewModel { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; }


    [Inject]
    public NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// The localizer.
    /// </summary>
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

    /// <summary>
    /// called once the page is initialised
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        //if we are at the url 'complete-registration/' then we need to show the user details form
        //the rest of the page initialization is skipped
        if (new Uri(NavigationManager.Uri).Segments.Contains("complete-registration/"))
        {
            //show the user details form
            await ViewModel.InitializeAccountDetailsAsync();
            // The account details step needs no invite key, so the invite is not loaded on this
            // route.
            return;
        }


        // LoadInviteAsync sets IsInvalidInvite before rethrowing, so the check below can see a
        // failed lookup.
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            await ViewModel.InitializeAsync(Key);
        });

        // Runs after the error handling, so an invite that failed to load still leads home.
        if (ViewModel.IsInvalidInvite)
        {
            //navigate to home page if either of these conditions occur
            //key does not exist, or is not valid anymore
            NavigationManager.NavigateToHome();
        }
    }

    /// <summary>
    /// Submits the forms sign-up. On success the view model moves on to complete-registration/.
    /// </summary>
    private async Task onSubmitHandler()
    {
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            //attempt to create the account using the registration URl flow
            await ViewModel.SubmitFormsAccountAsync();
        });
    }

    /// <summary>
    /// Saves the details entered on the complete-registration/ step.
    /// </summary>
    private async Task onUserContinueHandler()
    {
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            //perform account completion and person creation
            await ViewModel.SaveMyAccountAsync();
        });
    }
}
