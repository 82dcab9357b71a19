/*
 * Sign-up wizard step display whose current position comes from the parent through a parameter. It
 * starts at 0 when no value is given.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Shared;
public partial class SignUpWizardSteps : ComponentBase
{
    [Parameter]
    public int CurrentStepIndex { get; set; } = 0;

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

    readonly string[] steps;
}
