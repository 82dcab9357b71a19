/*
 * Page routed at update-password and marked with RequireAuthentication, rendered inside
 * DefaultLayout, which gets its UpdatePasswordViewModel and localiser injected.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

[Route("update-password")]
[RequireAuthentication]
[Layout(typeof(DefaultLayout))]
public partial class UpdatePasswordPage : ComponentBase
{
    /// <summary>
    /// The view model comes from the container, so its lifetime follows its service registration.
    /// </summary>
    [Inject]
    public UpdatePasswordViewModel ViewModel { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }
}
